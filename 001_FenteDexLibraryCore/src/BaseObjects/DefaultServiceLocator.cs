using Microsoft.Extensions.DependencyInjection;
using FenteDex.Library.Interfaces;

namespace FenteDex.Library.BaseObjects;

/// <summary>
/// Container de serviços padrão, baseado em IServiceProvider.
/// Permite criar escopos de DI via CreateScope().
/// </summary>
public sealed class DefaultServiceLocator : IServiceLocator, IDisposable
{
    /// <summary>
    /// For a root instance this is the given provider; for a scoped instance it is the scope's
    /// provider.
    /// </summary>
    private readonly IServiceProvider _provider;
    /// <summary>
    /// Null for root instances, so disposing a root locator never disposes the root provider.
    /// </summary>
    private readonly IServiceScope _scope;
    private bool _disposed;

    /// <summary>
    /// Construtor principal: usa um <see cref="IServiceProvider"/> existente
    /// como root do container (singleton global).
    /// </summary>
    public DefaultServiceLocator(IServiceProvider rootProvider)
    {
        _provider = rootProvider ?? throw new System.ArgumentNullException(nameof(rootProvider));
    }

    /// <summary>
    /// Construtor interno, envolvendo um IServiceScope.
    /// </summary>
    private DefaultServiceLocator(IServiceScope scope)
    {
        _scope = scope;
        _provider = scope.ServiceProvider;
    }

    /// <summary>
    /// Instância global do localizador de serviços
    /// </summary>
    public static IServiceLocator Current { get; set; }

    /// <summary>
    /// GetService returns null (default) when nothing is registered for T; it does not throw.
    /// </summary>
    public T Get<T>() => _provider.GetService<T>();

    public object Get(System.Type type) => _provider.GetService(type);

    public IEnumerable<T> GetAll<T>() => _provider.GetServices<T>();

    /// <summary>
    /// Cria um novo IServiceScope de DI.
    /// Use assim: using var scope = root.CreateScope();
    /// </summary>
    public IServiceScope CreateScope()
    {
        // The caller owns the returned scope; disposing this locator does not dispose scopes it
        // created.
        return _provider.CreateScope(); // usa extension do DI
    }

    public void Dispose()
    {
        if (_disposed)
            return;

        // The flag is set before disposing so a second Dispose call does nothing.
        _disposed = true;

        // _scope só existe em instâncias criadas pelo construtor interno
        _scope?.Dispose();
    }
}
