/*
 * Exposes the ADO.NET DbTransaction that sits under an EF Core transaction, read through its
 * IInfrastructure<DbTransaction> interface.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System.Data.Common;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace FenteDex.EFLibrary.Extensions;

public static class EFExtensions
{

    public static DbTransaction GetDbTransaction(this IDbContextTransaction source)
    {
        return (source as IInfrastructure<DbTransaction>).Instance;
    }
}
