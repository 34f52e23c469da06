/*
 * Drives each POS action as a JSON pos request into one shared agent domain, then checks the JSON
 * reply and the XML commands that PosLink recorded. Each test passes its theory data as strings to
 * a static body, which Run carries into the agent domain inside a With. Ask clears the recorded
 * requests before each call and leaves out the UpdateTotalByRecNo updates, so each body sees only
 * the commands its own action sent. Bodies that change process or table state, such as
 * POSLINK_FAIL or fields of bill 1002, put it back in finally blocks, so later tests read the
 * folder as PosData wrote it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apollo;
using log4net.Appender;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Alrizo.Tests
{
    /// <summary>
    /// POSLINK_FAIL is read by every PosLink stand-in in the process: these tests run alone.
    /// </summary>
    [CollectionDefinition("PosLink", DisableParallelization = true)]
    public class PosLinkCollection { }

    /// <summary>
    /// The POS commands end to end: downstream pos requests through MessageManager and BrandManager
    /// to the RM plug-in (out/Plugins) over the stand-in POS folder, which it reads through the
    /// Apollo stand-in and commands through the PosLink stand-in. One agent domain for the class;
    /// the stand-in PosLink changes no table, so the folder stays as PosData wrote it (bill 1001
    /// closed at table 1; bill 1002 open at table 2 with a burger, its modifier and a card payment).
    /// </summary>
    [Collection("PosLink")]
    public class RMCommandTests : IClassFixture<RMCommandTests.RMAgent>
    {
        /// <summary>
        /// xUnit builds this fixture once for the class and disposes it after the last test, so all
        /// tests share one agent and its POS folder.
        /// </summary>
        public sealed class RMAgent : IDisposable
        {
            /// <summary>
            /// The pair sets PaymentID to 7, the RM payment id that the CREDIT case of AddPayment
            /// expects in the request.
            /// </summary>
            public readonly AgentDomain Domain = new AgentDomain("PaymentID", "7");
            /// <summary>
            /// Start runs inside the new domain, so the agent comes up there and not in the test's
            /// own domain.
            /// </summary>
            public RMAgent() { Domain.Run(Start); }
            static void Start() { AgentDomain.Agent(); }
            public void Dispose() { Domain.Dispose(); }
        }

        /// <summary>A static body and its arguments, carried into the agent domain.</summary>
        [Serializable]
        sealed class With
        {
            /// <summary>
            /// Both fields are serialized with the instance when it crosses into the agent domain,
            /// so only the body and its string arguments reach it.
            /// </summary>
            readonly Action<string[]> _body;
            readonly string[] _args;
            public With(Action<string[]> body, string[] args) { _body = body; _args = args; }
            public void Run() { _body(_args); }
        }

        readonly AgentDomain _agent;
        /// <summary>
        /// xUnit injects the class fixture here, so every test in the class runs in the same
        /// domain.
        /// </summary>
        public RMCommandTests(RMAgent agent) { _agent = agent.Domain; }
        /// <summary>
        /// params lets each theory pass its InlineData as is; a null entry stays null in the array,
        /// which the bodies test with a[n] == null.
        /// </summary>
        void Run(Action<string[]> body, params string[] args) { _agent.Run(new With(body, args).Run); }

        // ---- inside the agent domain ----

        /// <summary>The requests the plug-in's PosLink (out/Plugins, loaded from there as the plug-in loads it) got.</summary>
        static List<string> PosLink => (List<string>)System.Reflection.Assembly.LoadFrom(System.IO.Path.Combine(AgentDomain.Plugins, "PosLink.dll"))
            .GetType("PosLink").GetField("Requests").GetValue(null);

        /// <summary>
        /// For &lt;RMRequest action = "CheckStart"&gt; this gives "CheckStart"; for a root with no
        /// action attribute, such as &lt;FinalizeCheck ...&gt;, it gives the root's name
        /// "FinalizeCheck".
        /// </summary>
        static string ActionOf(string request) =>
            System.Xml.Linq.XElement.Parse(request).Attribute("action")?.Value ?? System.Xml.Linq.XElement.Parse(request).Name.LocalName;

        /// <summary>
        /// A pos request through the agent's chain ('-quoted JSON parameters); its reply. requests:
        /// what it sent the POS, the totals updates of each check read left out.
        /// </summary>
        static JObject Ask(string action, string parameters, out List<string> requests)
        {
            // The list is static and keeps every request sent so far, so it is emptied first to
            // leave only this call's commands.
            PosLink.Clear();
            // Single quotes in the parameters become double quotes, so {'pin':'1111'} turns into
            // valid JSON; an apostrophe inside a value would be turned into a quote as well.
            var reply = AgentDomain.Ask("{\"request\":[{\"action\":\"" + action + "\",\"resource\":\"pos\",\"params\":" + parameters.Replace('\'', '"') + "}]}");
            // Each check read also sends totals updates, which would otherwise appear in every
            // action's list and break the exact request counts.
            requests = PosLink.Where(r => ActionOf(r) != "UpdateTotalByRecNo").ToList();
            return reply;
        }

        /// <summary>
        /// Fails the test unless the reply is "ok" and holds exactly one response item; returns
        /// that item's result.
        /// </summary>
        static JToken Pos(string action, string parameters, out List<string> requests)
        {
            var reply = Ask(action, parameters, out requests);
            Assert.Equal("ok", (string)reply["status"]);
            return reply["response"].Single()["result"];
        }

        /// <summary>
        /// For checks 1002 and 1001 with field "id" this gives "1002,1001"; an empty list gives "".
        /// </summary>
        static string Names(JToken list, string field) => string.Join(",", list.Select(t => (string)t[field]));

        /// <summary>Bill 1002 as the tables hold it.</summary>
        static void AssertOpenCheck(JToken check)
        {
            Assert.Equal("1002", (string)check["id"]);
            Assert.Equal("OPEN", (string)check["status"]);
            Assert.Equal("Tbl T2", (string)check["table"]);
            Assert.Equal("Ann Manager", (string)check["employee"]);
            var burger = check["items"].Single();
            // Prices are in cents: the burger is 1200 with the special request "no onions".
            Assert.Equal("1-1 1 Burger 1200 no onions", string.Join(" ", new[] { "id", "itemId", "name", "price", "specialRequest" }.Select(f => (string)burger[f])));
            var modifiers = burger["modifierGroups"].Single();
            Assert.Equal("1-SCREEN1", (string)modifiers["itemModifierId"]);
            Assert.Equal("3601", Names(modifiers["modifiers"], "itemId"));
            var payment = check["payments"].Single();
            // The card payment is 500 with a tip of 100.
            Assert.Equal("CREDIT 500 100 4242", string.Join(" ", new[] { "paymentType", "amount", "tip", "cardLast4" }.Select(f => (string)payment[f])));
            // amountPaid counts the tip: 500 + 100 = 600.
            Assert.Equal(600, (int)check["amountPaid"]);
            Assert.Equal(96, (int)check["taxes"]);
            // total is the item plus tax: 1200 + 96 = 1296, the same amount AddPayment writes back
            // as NCASHDUE 12.96.
            Assert.Equal(1296, (int)check["total"]);
        }

        // ---- the commands ----

        [Theory]
        [InlineData("1111", "1", "Ann Manager", null)]
        [InlineData("2222", "", "", "Employee is not clocked in.  Please clock in at a full service station.")]
        [InlineData("3333", "", "", "Employee is not active!")]
        [InlineData("4444", "", "", "Unknown PIN or employee not logged in.")]
        public void Login_answers_the_active_clocked_in_employee_of_the_PIN_or_why_not(string pin, string id, string name, string error) =>
            Run(Login, pin, id, name, error);

        /// <summary>
        /// a[3] null means a successful login; on a failure the id and name are expected empty.
        /// </summary>
        static void Login(string[] a)
        {
            var result = Pos("login", "{'pin':'" + a[0] + "'}", out var requests);
            // A null expected error is compared as "", since the reply carries errorMessage in
            // both cases.
            Assert.Equal(a[3] ?? "", (string)result["errorMessage"]);
            Assert.Equal(a[3] == null, (bool)result["success"]);
            Assert.Equal(a[1], (string)result["employeeId"]);
            Assert.Equal(a[2], (string)result["employeeName"]);
            // From EMPLOYEE ST_ALL and ST_REORD.
            Assert.Equal(a[3] == null ? "canAccessAllChecks=True,canReorder=True" : "",
                string.Join(",", result["permissions"].Select(p => p["name"] + "=" + p["value"])));
            // Login only reads the tables and sends nothing to the POS.
            Assert.Empty(requests);
        }

        [Theory]
        [InlineData("2", null)]
        [InlineData("1", "Exception: [No open checks found for table 1]")]
        public void StartCheck_sends_CheckStart_and_answers_the_open_check_of_the_table(string table, string error) =>
            Run(StartCheck, table, error);

        static void StartCheck(string[] a)
        {
            // The '&' in customName checks that the Reference is XML-escaped; guestCount is sent
            // as a number.
            var result = Pos("startCheck", "{'employeeId':'1','tableId':'" + a[0] + "','sectionId':'1','guestCount':3,'customName':'Smith & Co'}", out var requests);
            // The compare is exact, spacing included. Table 1 also gets CheckStart: the error
            // comes only from reading its open check afterwards.
            Assert.Equal("<RMRequest action = \"CheckStart\"><RMParams><CheckInfo><Reference>Smith &amp; Co</Reference><EmployeeId>1</EmployeeId>"
                + "<GuestCount>3</GuestCount><SectionId>1</SectionId><TableId>" + a[0] + "</TableId></CheckInfo></RMParams></RMRequest>", requests.Single());
            Assert.Equal(a[1] ?? "", (string)result["errorMessage"]);
            if (a[1] == null) AssertOpenCheck(result["check"]);
        }

        [Theory]
        [InlineData(null, "")]
        [InlineData("Command AddItem, Check is in use", "Exception: [ Check is in use]")]
        public void AddItem_sends_the_items_with_their_modifiers_and_answers_the_check_read_again_or_the_POS_error(string fail, string error) =>
            Run(AddItem, fail, error);

        static void AddItem(string[] a)
        {
            // PosLink reads this process-wide variable and fails with its text; null leaves it
            // unset, so the call succeeds.
            Environment.SetEnvironmentVariable("POSLINK_FAIL", a[0]);
            try
            {
                // The modifier set id is the one the check's modifier groups carry (MODOF-SCREENn).
                var result = Pos("addItem", "{'checkId':'1002','employeeId':'1','items':[{'itemId':'2','quantity':2,'guest':'1','specialRequest':'well done',"
                    + "'modifierSets':[{'modifierSetId':'1-SCREEN1','modifiers':[{'modifierId':'3601','quantity':1}]}]}]}", out var requests);
                // Section and table come from the bill (SLS TABLE, then STAT11).
                Assert.Equal("<RMRequest action=\"AddItem\"><RMParams><CheckAddItems><BillNo>1002</BillNo><EmployeeId>1</EmployeeId><SectionId>1</SectionId><TableId>2</TableId><Items>"
                    + "<Item><SeatNo>1</SeatNo><RefNo>2</RefNo><Quantity>2</Quantity><SpecialRequest>well done</SpecialRequest><OverridePrice>0</OverridePrice><ModOf>0</ModOf><ModScreen>0</ModScreen></Item>"
                    + "<Item><SeatNo>1</SeatNo><RefNo>3601</RefNo><Quantity>1</Quantity><SpecialRequest></SpecialRequest><ModOf>1</ModOf><ModScreen>1</ModScreen></Item>"
                    + "</Items></CheckAddItems></RMParams></RMRequest>", requests.Single());
                // Both cases have already sent the same single AddItem, with the modifier line
                // ModOf 1 and ModScreen 1 after the burger line, so the failure comes back from
                // PosLink and not before it.
                Assert.Equal(a[1], (string)result["errorMessage"]);
                // Only on success does the reply carry the check, read again from the tables.
                if (a[0] == null) AssertOpenCheck(result["check"]);
            }
            finally
            {
                // Unset in finally, so a failed assertion cannot leave later PosLink calls
                // failing.
                Environment.SetEnvironmentVariable("POSLINK_FAIL", null);
            }
        }

        /// <summary>Sets a field of bill 1002 (SLS) as the POS would: its amount due NCASHDUE after a payment, its BILL_TIME when closed.</summary>
        static void SetBill(string field, string value)
        {
            // Writes the POS table directly, bypassing the plug-in, as the POS itself would.
            var sls = new ApolloTable { DatabaseName = AgentDomain.PosFolder, TableName = "SLS2506.DBF" };
            // Open returns 0 on failure, so the test stops there instead of writing to a closed
            // table.
            Assert.NotEqual(0, sls.Open());
            // Asserted, so that a missing bill fails the test rather than writing to whatever
            // record is current.
            Assert.True(sls.Locate("BILL_NO==1002", 0, false));
            sls.PutString(field, value);
            // Committed before Close so the plug-in's next read of the table sees the value.
            sls.Commit();
            sls.Close();
        }

        [Theory]
        [InlineData("CREDIT", "12.96", "7", "AddPayment")]
        [InlineData("CASH", "0", "1", "AddPayment,FinalizeCheck")]
        public void AddPayment_sends_the_payment_under_its_RM_payment_id_and_finalizes_the_check_when_nothing_is_due(string type, string due, string paymentId, string actions) =>
            Run(AddPayment, type, due, paymentId, actions);

        static void AddPayment(string[] a)
        {
            // "12.96" leaves the full total due; "0" leaves nothing due, which is the case that
            // also sends FinalizeCheck.
            SetBill("NCASHDUE", a[1]);
            // The till closes the bill it finalizes: the check answered is the one read after that.
            bool finalize = a[3].Contains("FinalizeCheck");
            // Acts as the till: it polls the recorded requests every 50 ms, up to 200 times (about
            // 10 s), and then marks the bill closed with BILL_TIME whether or not FinalizeCheck
            // came.
            var till = new System.Threading.Thread(() =>
            {
                var sent = PosLink;
                for (int i = 0; i < 200; i++, System.Threading.Thread.Sleep(50))
                    lock (sent)
                        if (sent.Any(r => r.StartsWith("<FinalizeCheck")))
                            break;
                SetBill("BILL_TIME", "13:00:00");
            });
            // Started only when finalizing, so the CREDIT case never closes the bill.
            if (finalize)
                till.Start();
            try
            {
                var result = Pos("addPayment", "{'checkId':'1002','employeeId':'1','amount':796,'tip':100,'paymentType':'" + a[0] + "'}", out var requests);
                // The action names in order, e.g. "AddPayment,FinalizeCheck" for cash with nothing
                // due.
                Assert.Equal(a[3], string.Join(",", requests.Select(ActionOf)));
                // Cash goes under CashPaymentID (unset: 1), any other tender under PaymentID.
                Assert.Contains("<amount>796</amount>", requests[0]);
                Assert.Contains("<paymentType>" + a[0] + "</paymentType>", requests[0]);
                // The RM payment id follows the CheckPayment element: 7 from the fixture for
                // CREDIT, 1 for CASH.
                Assert.Contains("</CheckPayment><RMPaymentID>" + a[2] + "</RMPaymentID>", requests[0]);
                Assert.Equal("", (string)result["errorMessage"]);
                Assert.Equal("1002", (string)result["check"]["id"]);
                // The reply gives cents, so the due in dollars is scaled: "12.96" gives 1296 and
                // "0" gives 0.
                Assert.Equal((int)(double.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture) * 100), (int)result["check"]["amountDue"]);
                // CLOSED only because the till set BILL_TIME before the check was read again.
                Assert.Equal(finalize ? "CLOSED" : "OPEN", (string)result["check"]["status"]);
            }
            finally
            {
                // Joined before the bill is reset, so the till's BILL_TIME write cannot land after
                // the reset.
                if (finalize)
                    till.Join();
                // Back to the bill as PosData wrote it: open (no BILL_TIME) with 12.96 due.
                SetBill("BILL_TIME", "");
                SetBill("NCASHDUE", "12.96");
            }
        }

        [Theory]
        [InlineData("{'checkId':'1002'}", "1002")]
        [InlineData("{'employeeId':'1'}", "1002")]
        [InlineData("{'tableNumber':'2'}", "1002")]
        [InlineData("{'tableNumber':'1'}", "")]
        [InlineData("{'checkId':'1001','checkStatus':'CLOSED'}", "1001")]
        // With no filter at all (null, not empty) every check of the status.
        [InlineData("{'checkId':null,'employeeId':null,'tableNumber':null,'checkStatus':'ALL'}", "1002,1001")]
        public void QueryCheck_answers_the_checks_of_the_filter_as_the_tables_hold_them(string parameters, string checks) =>
            Run(QueryCheck, parameters, checks);

        static void QueryCheck(string[] a)
        {
            var result = Pos("queryCheck", a[0], out var requests);
            Assert.Equal(a[1], Names(result["checks"], "id"));
            // Queries read only the tables and send nothing to the POS.
            Assert.Empty(requests);
            foreach (var check in result["checks"])
            {
                // The open bill is checked field by field; any other check here is the closed bill
                // 1001.
                if ((string)check["id"] == "1002")
                {
                    AssertOpenCheck(check);
                    continue;
                }
                // The closed check: its lines from SDET, its payment from PMT (cash: tip in the amount).
                Assert.Equal("CLOSED", (string)check["status"]);
                Assert.Equal("Burger,Fries,Soda", Names(check["items"], "name"));
                // The cash amount 2500 already includes the tip, so tip shows 0; queryPayment
                // gives the same payment as 2160 + 340.
                Assert.Equal("CASH 2500 0", string.Join(" ", new[] { "paymentType", "amount", "tip" }.Select(f => (string)check["payments"].Single()[f])));
                // Adding the tip on top again would give 2840, not 2500.
                Assert.Equal(2500, (int)check["amountPaid"]);   // the cash tip once
                Assert.Equal(160, (int)check["taxes"]);
            }
        }

        [Theory]
        [InlineData("1002", "CREDIT 600 0 4242", null)]      // a card's tip is in the amount
        [InlineData("1001", "CASH 2160 340 ", null)]
        [InlineData("1003", null, "PaymentID not found!")]
        public void QueryPayment_answers_the_payment_of_the_check(string check, string payment, string error) =>
            Run(QueryPayment, check, payment, error);

        static void QueryPayment(string[] a)
        {
            // Bill 1003 does not exist, which gives the error case.
            var result = Pos("queryPayment", "{'checkId':'" + a[0] + "','checkPaymentId':'1'}", out var requests);
            Assert.Equal(a[2] ?? "", (string)result["errorMessage"]);
            var payment = result["payment"];
            // A JSON null payment compares as null; for cash, cardLast4 is empty, which leaves the
            // trailing space in "CASH 2160 340 ".
            Assert.Equal(a[1], payment.Type == JTokenType.Null ? null : string.Join(" ", new[] { "paymentType", "amount", "tip", "cardLast4" }.Select(f => (string)payment[f])));
        }

        [Theory]
        [InlineData("rt", "1001", "1,2,3", "CASH 2500 340")]    // closed: SDET, PMT
        [InlineData("RU", "1002", "1+3601", "CREDIT 600 100")]  // open: T11_2, PX1002
        [InlineData("zz", null, null, null)]
        public void QuerySale_answers_the_sale_of_the_check_code(string code, string number, string items, string payment) =>
            Run(QuerySale, code, number, items, payment);

        static void QuerySale(string[] a)
        {
            var sale = Pos("querySale", "{'checkCode':'" + a[0] + "'}", out var requests)["sale"];
            // A null expected number means the code matches no sale, and the reply's sale is JSON
            // null.
            if (a[1] == null)
            {
                Assert.Equal(JTokenType.Null, sale.Type);
                return;
            }
            Assert.Equal(a[1], (string)sale["number"]);
            // Each item id followed by "+" and its modifier ids across all groups: "1+3601" is
            // item 1 with modifier 3601, and "1,2,3" is three lines with none.
            Assert.Equal(a[2], string.Join(",", sale["itemGroups"].SelectMany(g => g["items"])
                .Select(i => i["itemId"] + string.Concat(i["modifiers"].Select(m => "+" + m["itemId"])))));
            Assert.Equal(a[3], string.Join(" ", new[] { "tenderType", "amount", "tipAmount" }.Select(f => (string)sale["payments"].Single()[f])));
        }

        [Theory]
        [InlineData("1-1", null)]
        [InlineData("1", "Unknown item identifier: 1")]
        public void ReorderItem_sends_the_lines_to_reorder_and_answers_the_check(string line, string error) =>
            Run(ReorderItem, line, error);

        static void ReorderItem(string[] a)
        {
            // "1-1" is the burger's id as the check reports it; "1" is refused before anything is
            // sent.
            var result = Pos("reorderItem", "{'checkId':'1002','employeeId':'1','items':[{'checkItemId':'" + a[0] + "','reorderQuantity':2}]}", out var requests);
            Assert.Equal(a[1] ?? "", (string)result["errorMessage"]);
            if (a[1] != null)
            {
                // A refused line sends nothing to the POS.
                Assert.Empty(requests);
                return;
            }
            // The request carries ItemRefNo 1, ItemRecNo 1 and the reorder quantity 2.
            Assert.Equal("<RMRequest action = \"ReorderItem\"><RMParams><BillNo>1002</BillNo><Items><Item><ItemRefNo>1</ItemRefNo><ItemRecNo>1</ItemRecNo>"
                + "<Quantity>2</Quantity></Item></Items></RMParams></RMRequest>", requests.Single());
            AssertOpenCheck(result["check"]);
        }

        [Fact]
        public void Any_other_pos_action_reaches_the_plugins_POSPassthrough_and_is_answered_with_its_error() => Run(Passthrough);

        static void Passthrough(string[] a)
        {
            // openDrawer is not one of the handled actions, so it reaches POSPassthrough.
            var reply = Ask("openDrawer", "{'drawer':1}", out var requests);
            // A failed item is left out of the reply, which says "error".
            Assert.Equal("error", (string)reply["status"]);
            // The failed item is dropped from the response, which leaves it empty.
            Assert.Empty(reply["response"]);
            Assert.Empty(requests);
            // The exception is not in the reply, so it is read from the MemoryAppender on
            // log4net's root; Single fails unless exactly one is attached.
            var root = ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root;
            // The last logged event carrying an exception is taken as this call's failure.
            var failure = root.Appenders.OfType<MemoryAppender>().Single().GetEvents().Last(e => e.ExceptionObject != null).ExceptionObject;
            Assert.Equal("POSPassthrough is not supported by this plugin.", Assert.IsType<NotSupportedException>(failure).Message);
        }
    }
}
