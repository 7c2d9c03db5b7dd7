/*
 * Provides list helpers: in-place random shuffling, drawing random integers out of a list, and a
 * subset-sum search over decimals. Shuffle uses a Random kept per thread. Solve maps every
 * reachable sum up to the target to the index of the item that first reached it. It then walks
 * that map backwards to recover the chosen items.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FenteDex.Library.DataObjects;

namespace FenteDex.Library.Extensions;

public static class ListExtensions
{
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // Walks n down from the end, swapping each position with a random index in 0..n
            // inclusive.
            int k = ThreadSafeRandom.ThisThreadsRandom.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    /// <summary>
    /// Removes each drawn value from the caller's list and returns at most outlength of them. The
    /// list must be non-empty when outlength is at least 1, because index 0 of an empty list would
    /// be read.
    /// </summary>
    public static List<int> FisherYatesShuffle(this IList<int> list, int outlength)
    {
        List<int> listout = new List<int>();
        Random random = new Random();

        for (int step = 1; step <= outlength; step++)
        {
            int randomIndex = random.Next(list.Count);
            listout.Add(list[randomIndex]);
            list.RemoveAt(randomIndex);

            if (list.Count == 0)
            {
                break;
            }

            var lastvalue = list.Last();
            // The drawn index was the old last slot, so the new last value moves to the front.
            // Otherwise that value swaps places with the value now at the drawn index.
            if (randomIndex == list.Count)
            {
                list.Remove(lastvalue);
                list.Insert(0, lastvalue);
            }
            else
            {
                var old = list[randomIndex];
                list[randomIndex] = lastvalue;
                list[list.Count - 1] = old;
            }
        }

        return listout;
    }

    public static SubsetSumResult Solve(this List<decimal> items, decimal target)
    {
        // Sum 0 is reachable with no item at all, so it is marked with -1.
        var dp = new Dictionary<decimal, int> { { 0, -1 } };

        // Processamento paralelo por item
        for (int i = 0; i < items.Count; i++)
        {
            int currentItemIndex = i;
            decimal itemValue = items[i];

            // Criar cópia das somas atuais
            var currentSumsCopy = dp.Keys.ToList();
            var newSums = new ConcurrentDictionary<decimal, int>();

            // Processar somas em paralelo
            Parallel.ForEach(currentSumsCopy, (sum) =>
            {
                decimal newSum = sum + itemValue;
                if (newSum <= target && !dp.ContainsKey(newSum))
                {
                    // The parallel pass only reads dp and writes into the concurrent map. The new
                    // sums are merged into dp after the pass.
                    newSums.TryAdd(newSum, currentItemIndex);
                }
            });

            // Mesclar resultados
            foreach (var sum in newSums)
            {
                if (!dp.ContainsKey(sum.Key))
                {
                    dp[sum.Key] = sum.Value;
                }
            }
        }

        if (!dp.ContainsKey(target))
        {
            return new SubsetSumResult
            {
                Success = false,
                SelectedIndexes = new List<int>(),
                SelectedItems = new List<decimal>()
            };
        }

        // Reconstrução da solução
        var selectedIndexes = new List<int>();
        decimal currentSum = target;

        // Example: items [3,5,2] and target 7 give dp entries 3→0, 5→1, 2→2 and 7→2. Walking back
        // 7→5→0 selects indexes [2,1], which are reversed to [1,2]. Target 0 selects nothing and
        // succeeds.
        while (currentSum > 0)
        {
            int itemIndex = dp[currentSum];
            selectedIndexes.Add(itemIndex);
            currentSum -= items[itemIndex];
        }

        selectedIndexes.Reverse();
        var selectedItems = selectedIndexes.Select(i => items[i]).ToList();

        return new SubsetSumResult
        {
            Success = selectedItems.Sum() == target,
            SelectedIndexes = selectedIndexes,
            SelectedItems = selectedItems
        };
    }

    public static class ThreadSafeRandom
    {
        [ThreadStatic]
        private static Random Local;

        public static Random ThisThreadsRandom
        {
            // Each thread lazily creates its own Random. Adding the managed thread id to the seed
            // keeps threads started in the same tick from sharing a seed.
            get { return Local ?? (Local = new Random(Environment.TickCount * 31 + Thread.CurrentThread.ManagedThreadId)); }
        }
    }
}
