/*
 * Creates the mq schema with two tables and drops them again in reverse order.
 * sis00_informacoesdosistema holds system information keyed by a Guid; sis01_conexoes holds one
 * row per connection, keyed by a string id of up to 40 characters.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FenteDex.MQ.EFModel.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ModelDb))]
    [Migration("20260409120000_001")]
    public partial class InitialMigration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.EnsureSchema(
                name: "mq");

            // unicode: false maps the string columns to non-Unicode types such as varchar, each
            // capped at its maxLength.
            migrationBuilder.CreateTable(
                name: "sis00_informacoesdosistema",
                schema: "mq",
                columns: table => new
                {
                    sis00_id = table.Column<Guid>(nullable: false),
                    sis00_mqurl = table.Column<string>(unicode: false, maxLength: 200, nullable: true),
                    sis00_versaodb = table.Column<string>(unicode: false, maxLength: 20, nullable: true),
                    sis00_versaosistema = table.Column<string>(unicode: false, maxLength: 20, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_sis00_informacoesdosistema", x => x.sis00_id);
                });

            // The key is a string because rows are stored under the connection id; sis01_clienteid
            // pins its store type to varchar(45), and the client type holds at most three
            // characters.
            migrationBuilder.CreateTable(
                name: "sis01_conexoes",
                schema: "mq",
                columns: table => new
                {
                    sis01_id = table.Column<string>(maxLength: 40, nullable: false),
                    sis01_clienteid = table.Column<string>(type: "varchar(45)", unicode: false, maxLength: 45, nullable: false),
                    sis01_clientetipo = table.Column<string>(unicode: false, maxLength: 3, nullable: false),
                    sis01_dataadd = table.Column<DateTime>(nullable: false),
                    sis01_empresas = table.Column<string>(unicode: false, maxLength: 1000, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_sis01_conexoes", x => x.sis01_id);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropped in reverse creation order; the tables share no foreign key, so the order
            // only mirrors Up.
            migrationBuilder.DropTable(
                name: "sis01_conexoes",
                schema: "mq");

            migrationBuilder.DropTable(
                name: "sis00_informacoesdosistema",
                schema: "mq");
        }
    }
}
