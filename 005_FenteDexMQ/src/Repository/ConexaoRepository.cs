/*
 * Reads and writes the sis01 connection rows; every method opens its own ModelDb from the service
 * provider and disposes it, so nothing stays tracked between calls.
 */
using FenteDex.BaseModels.MessageQueue;
using FenteDex.MQ.EFModel;
using Microsoft.EntityFrameworkCore;

namespace FenteDex.MQ.Repository
{
    /// <summary>
    /// conexões dos clientes aos hubs (sis01_conexoes)
    /// </summary>
    public class ConexaoRepository
    {
        private readonly IServiceProvider _serviceProvider;

        public ConexaoRepository(IServiceProvider serviceprovider)
        {
            _serviceProvider = serviceprovider;
        }

        public void AddOrUpdate(string app, string clienteId, string clienteName, string connectionId, string tipo, string resourceUse, string empresas)
        {
            using var db = new ModelDb(_serviceProvider);

            // Find looks up by primary key, so a connection id already stored is overwritten field
            // by field instead of added twice; DataAdd is reset to local now either way.
            var conexao = db.Conexoes.Find(connectionId);
            if (conexao == null)
            {
                conexao = new Conexao { Id = connectionId };
                db.Conexoes.Add(conexao);
            }

            conexao.AppConnected = app;
            conexao.ClienteId = clienteId;
            conexao.ClienteName = clienteName;
            conexao.ClienteTipo = tipo;
            conexao.ResouceUse = resourceUse;
            conexao.Empresas = empresas;
            conexao.DataAdd = DateTime.Now;

            db.SaveChanges();
        }

        public void Remove(string connectionId, string tipo)
        {
            using var db = new ModelDb(_serviceProvider);

            // ExecuteDelete deletes in the database without loading rows; an id stored under
            // another tipo is left untouched.
            db.Conexoes.Where(x => x.Id == connectionId && x.ClienteTipo == tipo).ExecuteDelete();
        }

        /// <summary>
        /// a conexão mais recente do cliente nesse tipo de hub, qualquer que seja a caixa do id
        /// </summary>
        public string? GetConnectionId(string clienteId, string tipo)
        {
            using var db = new ModelDb(_serviceProvider);

            // ToUpper on both sides makes "abc" match "ABC"; of two connections added at 10:00 and
            // 10:05 the 10:05 id is returned, and null when none match.
            return db.Conexoes.Where(x => x.ClienteId.ToUpper() == clienteId.ToUpper() && x.ClienteTipo == tipo)
                              .OrderByDescending(x => x.DataAdd)
                              .Select(x => x.Id)
                              .FirstOrDefault();
        }
    }
}
