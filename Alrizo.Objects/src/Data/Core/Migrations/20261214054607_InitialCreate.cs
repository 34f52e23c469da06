/*
 * Builds the database schema for stored orders with Entity Framework Core, and removes it again.
 * Up creates Orders first, then the tables that reference it by OrderId, then the tables that
 * reference those. It adds all indexes only after every table exists. Each foreign key cascades on
 * delete, so removing an order row removes its whole tree of child rows. Unique indexes limit
 * several links to at most one child per parent. Down drops the tables in reverse dependency
 * order, each dependent table before the table it references.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Alrizo.Objects.Data.Core.Migrations
{
    public partial class InitialCreate : Migration
    {
        /// <summary>
        /// All key columns are required strings with no default value set here, so every insert
        /// must supply its own Id.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // LastUpdateChecks stands alone with no foreign keys: one row per Id, holding a single
            // required timestamp in the column OrderTable.
            migrationBuilder.CreateTable(
                name: "LastUpdateChecks",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    OrderTable = table.Column<DateTime>(nullable: false)
                },
                constraints: table =>
                {
                    // The primary key also makes Id unique, so a second row with the same Id fails
                    // to insert.
                    table.PrimaryKey("PK_LastUpdateChecks", x => x.Id);
                });

            // Orders is the root table that every order child table references, so it must exist
            // before any of them. Its totals are int columns and hold whole numbers only. Every
            // DateTime column is required, so DeferredUntil and ExpectedAt must hold a value even
            // when IsDeferred is false.
            migrationBuilder.CreateTable(
                name: "Orders",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    AppKey = table.Column<string>(nullable: true),
                    AppRef = table.Column<string>(nullable: true),
                    DeferredUntil = table.Column<DateTime>(nullable: false),
                    ExpectedAt = table.Column<DateTime>(nullable: false),
                    FulfillmentType = table.Column<int>(nullable: false),
                    GrandTotal = table.Column<int>(nullable: false),
                    IsDeferred = table.Column<bool>(nullable: false),
                    IsTest = table.Column<bool>(nullable: false),
                    OrderNumber = table.Column<string>(nullable: true),
                    PaymentTotal = table.Column<int>(nullable: false),
                    PlacedAt = table.Column<DateTime>(nullable: false),
                    Status = table.Column<int>(nullable: false),
                    SurchargeTotal = table.Column<int>(nullable: false),
                    TaxTotal = table.Column<int>(nullable: false),
                    TipTotal = table.Column<int>(nullable: false),
                    UniversalToken = table.Column<string>(nullable: true),
                    UpdatedAt = table.Column<DateTime>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Orders", x => x.Id);
                });

            // Status change requests have no foreign key to Orders; AppKey and AppRef are plain
            // nullable strings, so deleting an order leaves these rows in place. RequestSent is
            // required, so every row states true or false.
            migrationBuilder.CreateTable(
                name: "OrderStatusChangeRequests",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    AppKey = table.Column<string>(nullable: true),
                    AppRef = table.Column<string>(nullable: true),
                    Message = table.Column<string>(nullable: true),
                    PosUserId = table.Column<string>(nullable: true),
                    PosUserName = table.Column<string>(nullable: true),
                    Status = table.Column<int>(nullable: false),
                    WaitTimeInMinutes = table.Column<int>(nullable: false),
                    RequestSent = table.Column<bool>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderStatusChangeRequests", x => x.Id);
                });

            // RequestId is a plain nullable string with no foreign key. The database does not
            // check that it matches a row in OrderStatusChangeRequests, and neither table depends
            // on the other when dropped.
            migrationBuilder.CreateTable(
                name: "OrderStatusChangeResponses",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    AppKey = table.Column<string>(nullable: true),
                    AppRef = table.Column<string>(nullable: true),
                    Message = table.Column<string>(nullable: true),
                    RequestId = table.Column<string>(nullable: true),
                    Success = table.Column<bool>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderStatusChangeResponses", x => x.Id);
                });

            // The order child tables from here on share one pattern: a nullable OrderId
            // referencing Orders.Id with cascade delete. A row may therefore exist with no order,
            // and deleting an order removes every row that points to it.
            migrationBuilder.CreateTable(
                name: "OrderCoupon",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    Amount = table.Column<int>(nullable: false),
                    Description = table.Column<string>(nullable: true),
                    OrderId = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderCoupon", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderCoupon_Orders_OrderId",
                        column: x => x.OrderId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Delivery, dine-in and pickup info have the same columns, and a unique index added
            // below limits each to one row per order. The delivery table must exist before Address
            // and ContactInfo, which reference it.
            migrationBuilder.CreateTable(
                name: "OrderDeliveryInfo",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    EstimatedAt = table.Column<DateTime>(nullable: false),
                    Instructions = table.Column<string>(nullable: true),
                    OrderId = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderDeliveryInfo", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderDeliveryInfo_Orders_OrderId",
                        column: x => x.OrderId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "OrderDineInInfo",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    EstimatedAt = table.Column<DateTime>(nullable: false),
                    Instructions = table.Column<string>(nullable: true),
                    OrderId = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderDineInInfo", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderDineInInfo_Orders_OrderId",
                        column: x => x.OrderId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // OrderLineGroup must be created before OrderLineItem, whose rows reference it.
            migrationBuilder.CreateTable(
                name: "OrderLineGroup",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    Name = table.Column<string>(nullable: true),
                    OrderId = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderLineGroup", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderLineGroup_Orders_OrderId",
                        column: x => x.OrderId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // TipAmount is nullable while Amount is required, so a payment can have no tip value
            // at all, which is different from a tip of zero.
            migrationBuilder.CreateTable(
                name: "OrderPayment",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    Amount = table.Column<int>(nullable: false),
                    OrderId = table.Column<string>(nullable: true),
                    PaymentType = table.Column<int>(nullable: false),
                    PaymentSubType = table.Column<string>(nullable: true),
                    TipAmount = table.Column<int>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderPayment", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderPayment_Orders_OrderId",
                        column: x => x.OrderId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Pickup info is the third table ContactInfo references, so it too must be created
            // before ContactInfo.
            migrationBuilder.CreateTable(
                name: "OrderPickupInfo",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    EstimatedAt = table.Column<DateTime>(nullable: false),
                    OrderId = table.Column<string>(nullable: true),
                    Instructions = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderPickupInfo", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderPickupInfo_Orders_OrderId",
                        column: x => x.OrderId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Type is a required int stored beside a free-form Value string; the table places no
            // constraint linking the two.
            migrationBuilder.CreateTable(
                name: "OrderSetting",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    Name = table.Column<string>(nullable: true),
                    Type = table.Column<int>(nullable: false),
                    Value = table.Column<string>(nullable: true),
                    OrderId = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderSetting", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderSetting_Orders_OrderId",
                        column: x => x.OrderId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // History rows carry a required CreatedAt, Status and Source. The non-unique OrderId
            // index added later allows any number of these rows per order.
            migrationBuilder.CreateTable(
                name: "OrderStatusHistoryItem",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    CreatedAt = table.Column<DateTime>(nullable: false),
                    OrderId = table.Column<string>(nullable: true),
                    PosUserId = table.Column<string>(nullable: true),
                    PosUserName = table.Column<string>(nullable: true),
                    Status = table.Column<int>(nullable: false),
                    Reason = table.Column<string>(nullable: true),
                    Source = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderStatusHistoryItem", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderStatusHistoryItem_Orders_OrderId",
                        column: x => x.OrderId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Surcharges, taxes and tips are lists of any length per order, and their amounts are
            // required ints.
            migrationBuilder.CreateTable(
                name: "OrderSurcharge",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    Amount = table.Column<int>(nullable: false),
                    Name = table.Column<string>(nullable: true),
                    OrderId = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderSurcharge", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderSurcharge_Orders_OrderId",
                        column: x => x.OrderId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // IsRemitted is required, so every tax row states true or false explicitly.
            migrationBuilder.CreateTable(
                name: "OrderTax",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    Amount = table.Column<int>(nullable: false),
                    Name = table.Column<string>(nullable: true),
                    OrderId = table.Column<string>(nullable: true),
                    IsRemitted = table.Column<bool>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderTax", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderTax_Orders_OrderId",
                        column: x => x.OrderId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Tip Type is a required int that references no other table.
            migrationBuilder.CreateTable(
                name: "OrderTip",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    Amount = table.Column<int>(nullable: false),
                    Type = table.Column<int>(nullable: false),
                    OrderId = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderTip", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderTip_Orders_OrderId",
                        column: x => x.OrderId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Address hangs off OrderDeliveryInfo, not Orders, so it reaches an order only through
            // DeliveryInfoId and must be created after that table. Latitude and Longitude are
            // nullable doubles, so an address may have no coordinates.
            migrationBuilder.CreateTable(
                name: "Address",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    City = table.Column<string>(nullable: true),
                    Country = table.Column<string>(nullable: true),
                    CrossStreet = table.Column<string>(nullable: true),
                    Latitude = table.Column<double>(nullable: true),
                    Line1 = table.Column<string>(nullable: true),
                    Line2 = table.Column<string>(nullable: true),
                    Longitude = table.Column<double>(nullable: true),
                    State = table.Column<string>(nullable: true),
                    PostalCode = table.Column<string>(nullable: true),
                    Instructions = table.Column<string>(nullable: true),
                    DeliveryInfoId = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Address", x => x.Id);
                    // Deleting a delivery info row also deletes its address, including when that
                    // delete itself cascades from the order.
                    table.ForeignKey(
                        name: "FK_Address_OrderDeliveryInfo_DeliveryInfoId",
                        column: x => x.DeliveryInfoId,
                        principalTable: "OrderDeliveryInfo",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Line items reference their group and, through ParentItemId, another line item in the
            // same table, so items can nest under a parent item.
            migrationBuilder.CreateTable(
                name: "OrderLineItem",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    Description = table.Column<string>(nullable: true),
                    Instructions = table.Column<string>(nullable: true),
                    Name = table.Column<string>(nullable: true),
                    OrderLineGroupId = table.Column<string>(nullable: true),
                    ParentItemId = table.Column<string>(nullable: true),
                    PosId = table.Column<string>(nullable: true),
                    Price = table.Column<int>(nullable: false),
                    Quantity = table.Column<int>(nullable: false),
                    Total = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderLineItem", x => x.Id);
                    // Deleting a line group deletes every item in it through this key.
                    table.ForeignKey(
                        name: "FK_OrderLineItem_OrderLineGroup_OrderLineGroupId",
                        column: x => x.OrderLineGroupId,
                        principalTable: "OrderLineGroup",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // This self-reference also cascades, so deleting an item deletes every item
                    // whose ParentItemId points to it, and so on down the nesting.
                    table.ForeignKey(
                        name: "FK_OrderLineItem_OrderLineItem_ParentItemId",
                        column: x => x.ParentItemId,
                        principalTable: "OrderLineItem",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Gateway data sits under OrderPayment and must exist before the card and transaction
            // tables that reference it.
            migrationBuilder.CreateTable(
                name: "OrderPaymentGatewayData",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    UniversalToken = table.Column<string>(nullable: true),
                    OrderPaymentId = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderPaymentGatewayData", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderPaymentGatewayData_OrderPayment_OrderPaymentId",
                        column: x => x.OrderPaymentId,
                        principalTable: "OrderPayment",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ContactInfo has three optional parents, one for each fulfillment info table. The
            // migration does not require exactly one of the three to be set.
            migrationBuilder.CreateTable(
                name: "ContactInfo",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    Name = table.Column<string>(nullable: true),
                    Phone = table.Column<string>(nullable: true),
                    DeliveryInfoId = table.Column<string>(nullable: true),
                    DineInInfoId = table.Column<string>(nullable: true),
                    PickupInfoId = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ContactInfo", x => x.Id);
                    // Each of the three keys cascades, so a contact row is deleted when whichever
                    // info row it references is deleted.
                    table.ForeignKey(
                        name: "FK_ContactInfo_OrderDeliveryInfo_DeliveryInfoId",
                        column: x => x.DeliveryInfoId,
                        principalTable: "OrderDeliveryInfo",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_ContactInfo_OrderDineInInfo_DineInInfoId",
                        column: x => x.DineInInfoId,
                        principalTable: "OrderDineInInfo",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_ContactInfo_OrderPickupInfo_PickupInfoId",
                        column: x => x.PickupInfoId,
                        principalTable: "OrderPickupInfo",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Card rows sit two levels below OrderPayment. Deleting an order cascades through the
            // payment and its gateway data down to the card.
            migrationBuilder.CreateTable(
                name: "OrderPaymentCard",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    Type = table.Column<int>(nullable: false),
                    Last4Digits = table.Column<string>(nullable: true),
                    ExpirationDate = table.Column<string>(nullable: true),
                    HolderName = table.Column<string>(nullable: true),
                    Token = table.Column<string>(nullable: true),
                    OrderPaymentGatewayDataId = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderPaymentCard", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderPaymentCard_OrderPaymentGatewayData_OrderPaymentGatewayDataId",
                        column: x => x.OrderPaymentGatewayDataId,
                        principalTable: "OrderPaymentGatewayData",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Transaction rows also reference gateway data; the unique indexes below allow at most
            // one transaction and one card per gateway data row.
            migrationBuilder.CreateTable(
                name: "OrderPaymentTransaction",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    AuthorizationCode = table.Column<string>(nullable: true),
                    Invoice = table.Column<string>(nullable: true),
                    OrderPaymentGatewayDataId = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderPaymentTransaction", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderPaymentTransaction_OrderPaymentGatewayData_OrderPaymentGatewayDataId",
                        column: x => x.OrderPaymentGatewayDataId,
                        principalTable: "OrderPaymentGatewayData",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Indexes come after all tables so that every indexed column already exists. This
            // unique index allows at most one address per delivery info row.
            migrationBuilder.CreateIndex(
                name: "IX_Address_DeliveryInfoId",
                table: "Address",
                column: "DeliveryInfoId",
                unique: true);

            // This index and the two ContactInfo indexes after it are unique, so each delivery,
            // dine-in and pickup info row has at most one contact row.
            migrationBuilder.CreateIndex(
                name: "IX_ContactInfo_DeliveryInfoId",
                table: "ContactInfo",
                column: "DeliveryInfoId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_ContactInfo_DineInInfoId",
                table: "ContactInfo",
                column: "DineInInfoId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_ContactInfo_PickupInfoId",
                table: "ContactInfo",
                column: "PickupInfoId",
                unique: true);

            // Non-unique, so an order may have many coupons; the index serves lookups and
            // cascading deletes by OrderId.
            migrationBuilder.CreateIndex(
                name: "IX_OrderCoupon_OrderId",
                table: "OrderCoupon",
                column: "OrderId");

            // Unique, so an order has at most one delivery info row.
            migrationBuilder.CreateIndex(
                name: "IX_OrderDeliveryInfo_OrderId",
                table: "OrderDeliveryInfo",
                column: "OrderId",
                unique: true);

            // Unique, so an order has at most one dine-in info row.
            migrationBuilder.CreateIndex(
                name: "IX_OrderDineInInfo_OrderId",
                table: "OrderDineInInfo",
                column: "OrderId",
                unique: true);

            // Non-unique, so an order may have many line groups.
            migrationBuilder.CreateIndex(
                name: "IX_OrderLineGroup_OrderId",
                table: "OrderLineGroup",
                column: "OrderId");

            // Non-unique, so a group holds many line items.
            migrationBuilder.CreateIndex(
                name: "IX_OrderLineItem_OrderLineGroupId",
                table: "OrderLineItem",
                column: "OrderLineGroupId");

            // Indexing ParentItemId speeds finding an item's child items, which the
            // self-referencing cascade also needs to do.
            migrationBuilder.CreateIndex(
                name: "IX_OrderLineItem_ParentItemId",
                table: "OrderLineItem",
                column: "ParentItemId");

            // Non-unique, so an order can have several payments.
            migrationBuilder.CreateIndex(
                name: "IX_OrderPayment_OrderId",
                table: "OrderPayment",
                column: "OrderId");

            // Unique, so there is at most one card per gateway data row.
            migrationBuilder.CreateIndex(
                name: "IX_OrderPaymentCard_OrderPaymentGatewayDataId",
                table: "OrderPaymentCard",
                column: "OrderPaymentGatewayDataId",
                unique: true);

            // Unique, so a payment has at most one gateway data row, which makes that link
            // one-to-one.
            migrationBuilder.CreateIndex(
                name: "IX_OrderPaymentGatewayData_OrderPaymentId",
                table: "OrderPaymentGatewayData",
                column: "OrderPaymentId",
                unique: true);

            // Unique, so there is at most one transaction row per gateway data row.
            migrationBuilder.CreateIndex(
                name: "IX_OrderPaymentTransaction_OrderPaymentGatewayDataId",
                table: "OrderPaymentTransaction",
                column: "OrderPaymentGatewayDataId",
                unique: true);

            // Unique, so an order has at most one pickup info row.
            migrationBuilder.CreateIndex(
                name: "IX_OrderPickupInfo_OrderId",
                table: "OrderPickupInfo",
                column: "OrderId",
                unique: true);

            // The remaining OrderId indexes are non-unique, so settings, history items,
            // surcharges, taxes and tips may each have any number of rows per order.
            migrationBuilder.CreateIndex(
                name: "IX_OrderSetting_OrderId",
                table: "OrderSetting",
                column: "OrderId");

            migrationBuilder.CreateIndex(
                name: "IX_OrderStatusHistoryItem_OrderId",
                table: "OrderStatusHistoryItem",
                column: "OrderId");

            migrationBuilder.CreateIndex(
                name: "IX_OrderSurcharge_OrderId",
                table: "OrderSurcharge",
                column: "OrderId");

            migrationBuilder.CreateIndex(
                name: "IX_OrderTax_OrderId",
                table: "OrderTax",
                column: "OrderId");

            // The two status change tables get no OrderId index, since neither has that column.
            migrationBuilder.CreateIndex(
                name: "IX_OrderTip_OrderId",
                table: "OrderTip",
                column: "OrderId");
        }

        /// <summary>
        /// Down drops tables rather than altering them, so all stored rows are lost. Dependents go
        /// before the tables they reference: Address and ContactInfo before the three info tables,
        /// line items before line groups, card and transaction before gateway data, and gateway
        /// data before payment. Dropping a table also drops its indexes, so no separate index
        /// removal is needed.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "Address");

            migrationBuilder.DropTable(
                name: "ContactInfo");

            // LastUpdateChecks and the two status change tables have no keys to or from other
            // tables, so their place in this order does not matter.
            migrationBuilder.DropTable(
                name: "LastUpdateChecks");

            migrationBuilder.DropTable(
                name: "OrderCoupon");

            migrationBuilder.DropTable(
                name: "OrderLineItem");

            migrationBuilder.DropTable(
                name: "OrderPaymentCard");

            migrationBuilder.DropTable(
                name: "OrderPaymentTransaction");

            migrationBuilder.DropTable(
                name: "OrderSetting");

            migrationBuilder.DropTable(
                name: "OrderStatusChangeRequests");

            migrationBuilder.DropTable(
                name: "OrderStatusChangeResponses");

            migrationBuilder.DropTable(
                name: "OrderStatusHistoryItem");

            migrationBuilder.DropTable(
                name: "OrderSurcharge");

            migrationBuilder.DropTable(
                name: "OrderTax");

            migrationBuilder.DropTable(
                name: "OrderTip");

            // The three info tables can be dropped only now that Address and ContactInfo, which
            // referenced them, are gone.
            migrationBuilder.DropTable(
                name: "OrderDeliveryInfo");

            migrationBuilder.DropTable(
                name: "OrderDineInInfo");

            migrationBuilder.DropTable(
                name: "OrderPickupInfo");

            migrationBuilder.DropTable(
                name: "OrderLineGroup");

            // Gateway data goes after the card and transaction tables and before OrderPayment,
            // which it references.
            migrationBuilder.DropTable(
                name: "OrderPaymentGatewayData");

            migrationBuilder.DropTable(
                name: "OrderPayment");

            // Orders goes last because every order child table references it; dropping it earlier
            // would fail on those foreign keys.
            migrationBuilder.DropTable(
                name: "Orders");
        }
    }
}
