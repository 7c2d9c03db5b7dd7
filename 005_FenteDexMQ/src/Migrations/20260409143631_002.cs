/*
 * Adds a required non-Unicode varchar(200) column, sis01_app, to the mq.sis01_conexoes table, and
 * removes it again on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FenteDex.MQ.EFModel.Migrations
{
    /// <inheritdoc />
    public partial class AddAppColumnMigration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, so rows already in the table need a value; the empty-string
            // default fills them so the column can be added to a populated table.
            migrationBuilder.AddColumn<string>(
                name: "sis01_app",
                schema: "mq",
                table: "sis01_conexoes",
                type: "varchar(200)",
                unicode: false,
                maxLength: 200,
                nullable: false,
                defaultValue: "");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any values stored in the column are lost on rollback.
            migrationBuilder.DropColumn(
                name: "sis01_app",
                schema: "mq",
                table: "sis01_conexoes");
        }
    }
}
