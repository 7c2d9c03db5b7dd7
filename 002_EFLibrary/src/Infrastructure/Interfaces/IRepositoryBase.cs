/*
 * Declares the disposable repository contract, which exposes only a UserToken string.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.EFLibrary.Infrastructure.Interfaces
{
    /// <summary>
    /// Base repository interface
    /// </summary>
    public interface IRepository : IDisposable
    {
        string UserToken { get; }


    }




}
