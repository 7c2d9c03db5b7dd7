/*
 * Renames the sis01_app column of mq.sis01_conexoes to sis01_appconnected, and Down renames it
 * back, so type, nullability and stored values stay as they were.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FenteDex.MQ.EFModel.Migrations
{
    /// <inheritdoc />
    public partial class RenameAppColumnMigration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Up needs sis01_app to exist, as added by AddAppColumnMigration, and
            // sis01_appconnected to be free.
            migrationBuilder.RenameColumn(
                name: "sis01_app",
                schema: "mq",
                table: "sis01_conexoes",
                newName: "sis01_appconnected");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down mirrors Up exactly, so the two cancel out.
            migrationBuilder.RenameColumn(
                name: "sis01_appconnected",
                schema: "mq",
                table: "sis01_conexoes",
                newName: "sis01_app");
        }
    }
}
