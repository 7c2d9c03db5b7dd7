/*
 * Adds two optional non-Unicode columns to mq.sis01_conexoes: sis01_clientename as varchar(500)
 * and sis01_resourceuse as varchar(1000). Down drops both.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FenteDex.MQ.EFModel.Migrations
{
    /// <inheritdoc />
    public partial class AddClienteNameAndResourceUseMigration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so no default value is given and rows already in the table
            // get NULL.
            migrationBuilder.AddColumn<string>(
                name: "sis01_clientename",
                schema: "mq",
                table: "sis01_conexoes",
                type: "varchar(500)",
                unicode: false,
                maxLength: 500,
                nullable: true);

            // Also nullable, with twice the length limit of the client name column.
            migrationBuilder.AddColumn<string>(
                name: "sis01_resourceuse",
                schema: "mq",
                table: "sis01_conexoes",
                type: "varchar(1000)",
                unicode: false,
                maxLength: 1000,
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns discards their stored values. The two drops don't depend on
            // each other, so their order doesn't matter.
            migrationBuilder.DropColumn(
                name: "sis01_clientename",
                schema: "mq",
                table: "sis01_conexoes");

            migrationBuilder.DropColumn(
                name: "sis01_resourceuse",
                schema: "mq",
                table: "sis01_conexoes");
        }
    }
}
