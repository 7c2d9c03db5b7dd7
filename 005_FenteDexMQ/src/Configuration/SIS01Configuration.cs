/*
 * Maps the connection entity onto the table sis01_conexoes with explicit column names and length
 * limits. The string key comes from the caller. Client id, client type, connected app and DataAdd
 * are required, Empresas is optional, and ClienteName and ResouceUse take their nullability from
 * the model's nullable string types.
 */
using FenteDex.BaseModels.MessageQueue;
using FenteDex.Library.BaseObjects;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace FenteDex.MQ.EFModel.Configuration
{
    internal class SIS01Configuration : IEntityTypeConfiguration<Conexao>
    {
        public void Configure(EntityTypeBuilder<Conexao> builder)
        {
            builder.ToTable("sis01_conexoes");

            builder.HasKey(x => x.Id);

            // The key column holds at most 40 characters, and ValueGeneratedNever means the Id
            // must be set on the entity before insert.
            builder.Property(x => x.Id)
                .HasColumnName("sis01_id")
                .HasMaxLength(40)
                .ValueGeneratedNever()
                .IsRequired();

            builder.Property(x => x.AppConnected)
                .HasColumnName("sis01_appconnected")
                .HasMaxLength(200)
                .IsRequired()
                .IsUnicode(false);

            builder.Property(x => x.ClienteId)
                .HasColumnName("sis01_clienteid")
                .HasMaxLength(500)
                .IsRequired()
                .IsUnicode(false);

            // With no IsRequired call, the nullable string? property leaves this column optional.
            builder.Property(x => x.ClienteName)
                .HasColumnName("sis01_clientename")
                .HasMaxLength(500)
                .IsUnicode(false);

            // Three characters fits a short client-type code, and a longer value does not fit the
            // column.
            builder.Property(x => x.ClienteTipo)
                .HasColumnName("sis01_clientetipo")
                .HasMaxLength(3)
                .IsRequired()
                .IsUnicode(false);

            // No default value is configured, so the DataAdd set on the entity is the value
            // stored.
            builder.Property(x => x.DataAdd)
                .HasColumnName("sis01_dataadd")
                .IsRequired();

            builder.Property(x => x.Empresas)
                .HasColumnName("sis01_empresas")
                .HasMaxLength(1000)
                .IsRequired(false)
                .IsUnicode(false);

            // The column name is set explicitly, so renaming the property does not change the
            // schema.
            builder.Property(x => x.ResouceUse)
                .HasColumnName("sis01_resourceuse")
                .HasMaxLength(1000)
                .IsUnicode(false);
        }
    }
}
