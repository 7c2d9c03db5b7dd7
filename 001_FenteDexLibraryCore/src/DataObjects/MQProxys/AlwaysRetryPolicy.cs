/*
 * A SignalR reconnect policy that never returns null, so it never gives up, waiting a random 1000
 * to 4999 ms before each attempt.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;

namespace FenteDex.Library.DataObjects.MQProxys;

public sealed class AlwaysRetryPolicy : IRetryPolicy
{
    public TimeSpan? NextRetryDelay(RetryContext retryContext)
    {
        return TimeSpan.FromMilliseconds(new Random().Next(1000, 5000));
    }
}
