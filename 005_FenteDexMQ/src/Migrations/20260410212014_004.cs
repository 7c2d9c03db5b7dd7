/*
 * Widens the sis01_clienteid column of mq.sis01_conexoes from varchar(45) to varchar(500) and
 * keeps it non-Unicode and NOT NULL. Down narrows it back to the previous size.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FenteDex.MQ.EFModel.Migrations
{
    /// <inheritdoc />
    public partial class WidenClienteIdColumnMigration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old* arguments describe the column as it stands before this step. Widening keeps
            // every existing value, since any id that fit in 45 characters also fits in 500.
            migrationBuilder.AlterColumn<string>(
                name: "sis01_clienteid",
                schema: "mq",
                table: "sis01_conexoes",
                type: "varchar(500)",
                unicode: false,
                maxLength: 500,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "varchar(45)",
                oldUnicode: false,
                oldMaxLength: 45);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Ids longer than 45 characters that were stored after Up no longer fit, so depending
            // on the database this step can fail or cut them short.
            migrationBuilder.AlterColumn<string>(
                name: "sis01_clienteid",
                schema: "mq",
                table: "sis01_conexoes",
                type: "varchar(45)",
                unicode: false,
                maxLength: 45,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "varchar(500)",
                oldUnicode: false,
                oldMaxLength: 500);
        }
    }
}
