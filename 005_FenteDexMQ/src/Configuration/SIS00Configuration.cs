/*
 * Maps the system-information entity onto the table sis00_informacoesdosistema for Entity
 * Framework Core, naming each column explicitly. The Guid key is never generated by the database,
 * and the three text columns are optional, length-limited and non-Unicode.
 */
using FenteDex.BaseModels.MessageQueue;
using FenteDex.Library.BaseObjects;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace FenteDex.MQ.EFModel.Configuration
{
    internal class SIS00Configuration : IEntityTypeConfiguration<InformacaoDoSistema>
    {
        public void Configure(EntityTypeBuilder<InformacaoDoSistema> builder)
        {
            builder.ToTable("sis00_informacoesdosistema");

            builder.HasKey(x => x.Id);

            // ValueGeneratedNever means the Guid on the entity is inserted exactly as set, so
            // callers must assign Id before saving.
            builder.Property(x => x.Id)
                  .HasColumnName("sis00_id")
                 .ValueGeneratedNever()
                 .IsRequired();

            // IsUnicode(false) makes the provider choose a non-Unicode string type, and values
            // over 200 characters do not fit the column.
            builder.Property(x => x.MQUrl)
                .HasColumnName("sis00_mqurl")
                .HasMaxLength(200)
                .IsRequired(false)
                .IsUnicode(false);

            builder.Property(x => x.VersaoDb)
                .HasColumnName("sis00_versaodb")
                .HasMaxLength(20)
                .IsRequired(false)
                .IsUnicode(false);

            builder.Property(x => x.VersaoSistema)
                .HasColumnName("sis00_versaosistema")
                .HasMaxLength(20)
                .IsRequired(false)
                .IsUnicode(false);
        }
    }
}
