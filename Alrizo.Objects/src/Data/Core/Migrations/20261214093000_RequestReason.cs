/*
 * Up and Down form a reversible schema step for the AlrizoContext SQLite store: Up adds an integer
 * Reason column, and Down removes it.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Alrizo.Objects.Data.Core.Migrations
{
    /// <summary>
    /// Adds the reason code of a rejection to the stored order status change requests.
    /// </summary>
    [DbContext(typeof(AlrizoContext))]
    [Migration("20261214093000_RequestReason")]
    public class RequestReason : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so rows already stored take null and need no default value.
            migrationBuilder.AddColumn<int>(
                name: "Reason",
                table: "OrderStatusChangeRequests",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards any reason codes already stored in the column.
            migrationBuilder.DropColumn(
                name: "Reason",
                table: "OrderStatusChangeRequests");
        }
    }
}
