// Stand-in POS data folder maker: writes into a folder the dBASE III tables (.DBF) the RM brand
// plug-in reads, with a few rows each, the memory-variable file syscnfg.scr (serial number and
// version) and the three program files Initialize looks for (POSLink.exe, rmpos.exe, rmwin.exe:
// copies of this exe, so they carry its file version). The tables hold only the columns the
// plug-in reads or writes. Store data: year suffix 25, sales (month) suffix 2506; session 1
// (closed, bill 1001 at table 1) on 2025-06-01, session 2 (open, bill 1002 open at table 2) on
// 2025-06-02.
// Usage: mono PosData.exe <folder>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

public static class PosData
{
	const string Items = "BILL_NO:N8 REF_NO:N6 SEAT_NO:N2 QUANTY:N8.2 PRICE_PAID:N10.2 RAW_PRICE:N10.2 DEL_CODE:N2 DISC_NO:N4 HASH_STAT:N2 "
		+ "ITEM_ADJ:N10.2 DISC_ADJ:N10.2 MODOF:N6 MODSCREEN:N4 SPEC_INST:C40 PRC_ADJ:L TWO4ONE:L ORD_DATE:D ORD_TIME:C8\n";
	const string Payments = "BILL_NO:N8 PAY_TYPE:N3 RECEIVED:N10.2 BASE_AMT:N10.2 TIP_AMT:N10.2 CASH_BACK:N10.2 DISC_RATE:N6.2 SURCHARGE:N10.2 "
		+ "CRED_CARD:C20 CRED_NAME:C30 CRED_EXP:C5 CRED_AUTH:C10 LAST4:C4 EMVINV_NO:C10 CRED_TOKEN:C40\n";
	const string Taxes = "TAX_DESC:C20 TAX_PCT:N7.3 TAX_ROUND:N1 TAX_VAT:L\n";

	// "=FILE field:type ..." starts a table (types Cn, Nn, Nn.d, D, L); the lines after it are rows,
	// values split by '|' (missing trailing values are blank; dates yyyyMMdd, logicals T/F,
	// {pin:NNNN} the stored form of a PIN). MENU, WEBMENU, PAGES, STAT11 and BARTAB are read by
	// record number (Go), so their REF_NO / PAGE_NUM / TABLE_NO equal the record number.
	const string Tables =
"=CONFIG.DBF REST_NAME:C30 YEAR_SUFX:C2 SALES_SUFX:C4 SESSION_NO:N6 BILL_NO:N8\n" +
"Stand-in Grill|25|2506|2|1002\n" +
"=REP25.DBF SESSION_NO:N6 DATE_START:D TIME_START:C8 DATE_END:D TIME_END:C8 FIRST_BILL:N8 LAST_BILL:N8\n" +
"1|20250601|09:00:00|20250601|23:00:00|1001|1001\n" +
"2|20250602|09:00:00|||1002|0\n" +
"=LHSYNC.DBF SYNC_ID:N8 SYNC_TYPE:N2 REQ_DATE:D REQ_TIME:C8 SYNC_DATE:D SYNC_TIME:C8 END_DATE:D END_TIME:C8 SYNC_SRC:C20 PARAMS:C254 SYNC_RES:N2 SYNC_ACT:N2 SYNC_NOTE:C100 SYNC_SUCC:N2\n" +
"1|2|20250601|09:30:00|20250601|09:30:05|20250601|09:30:09|RMWIN||2|0|Done|1\n" +
"=SYNCDET.DBF SYNC_ID:N8 SYNC_OBJ:N4 START_DATE:D START_TIME:C8 END_DATE:D END_TIME:C8 ERR_MSG:C100 DET_ERR:C254 IS_ERROR:L\n" +
"1|1|20250601|09:30:05|20250601|09:30:09|||F\n" +
"=EMPLOYEE.DBF EMP_NO:N4 EMP_NAME:C20 EMP_NAME2:C20 EMP_PSWD:C20 EMP_ACTIVE:L EMP_LOG:L EMP_EMAIL:C40 EMP_PHONE:C15 " +
	"EMP_JC1:N3 EMP_JC2:N3 EMP_JC3:N3 EMP_JC4:N3 EMP_JC5:N3 ST_ALL:L ST_REORD:L\n" +
"1|Ann Manager|Ann|{pin:1111}|T|T|ann@example.com|5550111|1|2|0|0|0|T|T\n" +
"2|Bob Server|Bob|{pin:2222}|T|F||5550122|2|0|0|0|0|F|T\n" +
"3|Carl Former|Carl|{pin:3333}|F|F|||2|0|0|0|0|F|F\n" +
"9999|Online Orders|Online|{pin:9999}|T|T|||2|0|0|0|0|T|T\n" +
"=JOBCLASS.DBF JOB_NO:N3 JOB_DESC:C20\n" +
"1|Manager\n" +
"2|Server\n" +
"=LOGIN25.DBF EMP_NO:N4 IN_DATE:D IN_TIME:C8 OUT_DATE:D OUT_TIME:C8 LOGIN_REF:N8 JCLASS:N3 HRLY_RATE:N8.2 OT_HOURS:N8.2 OT_RATE:N8.2 REAL_TIPS:N10.2 CASH_TIPS:N10.2 IN_SESS:N6 OUT_SESS:N6\n" +
"1|20250601|08:55:00|20250601|23:05:00|1|1|20.00|0|30.00|0|0|1|1\n" +
"2|20250601|10:00:00|20250601|18:00:00|2|2|12.00|0|18.00|3.40|0|1|1\n" +
"1|20250602|08:50:00|||3|1|20.00|0|30.00|0|0|2|0\n" +
"=BREAK25.DBF LOGIN_REF:N8 EMP_NO:N4 START_DATE:D START_TIME:C8 END_DATE:D END_TIME:C8 BRK_TYPE:N2 BRK_PAID:L\n" +
"2|2|20250601|13:00:00|20250601|13:30:00|1|F\n" +
// a paid rest of 15 minutes, 5 past its type's 10
"1|1|20250601|16:00:00|20250601|16:15:00|2|T\n" +
"=BRKTYPE.DBF BRK_TYPE:N2 BRK_DESC:C20 BRK_LEN:N4 BRK_PAID:L\n" +
"1|Meal|30|F\n" +
"2|Rest|10|T\n" +
"=DRAW25.DBF SESSION_NO:N6 DRAW_NO:N2 EMP_NO:N4 START_DATE:D START_TIME:C8 START_CASH:N10.2 CASH_DECL:N10.2\n" +
"1|1|1|20250601|09:00:00|100.00|121.60\n" +
"2|1|1|20250602|09:00:00|100.00|0\n" +
"=SLS2506.DBF BILL_NO:N8 SESSION_NO:N6 DATE:D OPEN_TIME:C8 BILL_DATE:D BILL_TIME:C8 SALE_TYPE:N2 SALE_AREA:N2 REV_CENTER:N2 TABLE:N4 " +
	"SEAT_NO:N2 PEOPLE_NO:N3 WAITER:N4 WAITER0:N4 SETTLE_EMP:N4 START_STN:N3 SETTLE_STN:N3 CUST_ID:N8 TRANS_ID:N8 TAX_TABLE:C2 DISC_TYPE:N2 " +
	"NOTE:C60 TOTAL:N10.2 TAXES:N10.2 RECEIVED:N10.2 AUTO_GRAT:N10.2 SURCHARGE:N10.2 SURCHARGE0:N10.2 CASHDUE:N10.2 NCASHDUE:N10.2 CASHTOTAL:N10.2 NCASHTOTAL:N10.2 " +
	"PAY_TYPE:N3 HIDDEN:L\n" +
"1001|1|20250601|12:10:00|20250601|12:55:00|1|1|1|1|0|2|2|2|2|1|1|0|0|1|0||21.60|1.60|25.00|0|0|0|0|0|21.60|21.60|1|F\n" +
"1002|2|20250602|12:00:00|||1|1|1|2|0|3|1|1|0|1|0|0|0|1|0||12.96|0.96|0|0|0|0|12.96|12.96|12.96|12.96|0|F\n" +
"=SDET2506.DBF " + Items +
"1001|1|1|1|12.00|12.00|0|0|0|0|0|0|0||F|F|20250601|12:12:00\n" +
"1001|2|1|1|4.00|4.00|0|0|0|0|0|0|0||F|F|20250601|12:12:00\n" +
"1001|3|2|2|4.00|2.00|0|0|0|0|0|0|0||F|F|20250601|12:13:00\n" +
"=IDEL2506.DBF " + Items +
"=T11_2.DBF " + Items +
"1002|1|1|1|12.00|12.00|0|0|0|0|0|0|0|no onions|F|F|20250602|12:02:00\n" +
// a no-charge modifier (REF_NO 3601, modifier screen 1 of item 1) on bill 1002's burger
"1002|3601|1|1|0|0|0|0|0|0|0|1|1||F|F|20250602|12:02:00\n" +
"=TX1002.DBF " + Items +
"=PMT2506.DBF " + Payments +
"1001|1|25.00|21.60|3.40|0|0|0\n" +
"=PX1002.DBF " + Payments +
// bill 1002 part paid by card, tip 1.00
"1002|2|6.00|5.00|1.00|0|0|0|VISA|ANN SMITH|12/27|A1B2C3|4242\n" +
"=TAX2506.DBF BILL_NO:N8 TAX_NO:N2 TAX_AMT:N10.2\n" +
"1001|1|1.60\n" +
"=DSC2506.DBF BILL_NO:N8 DISC_NO:N4 DISC_TYPE:N2 DISC_AMT:N10.2\n" +
"=POUT2506.DBF SESSION_NO:N6 PO_TYPE:N2 PO_AMOUNT:N10.2 PO_DATE:D PO_TIME:C8\n" +
"1|1|10.00|20250601|15:00:00\n" +
"=MENU.DBF REF_NO:N6 DESCRIPT:C30 PAGE_NUM:N4 ALIAS_REF:N6 WEB_ITEM:L INACTIVE:L PRICE1:N10.2 PRICE2:N10.2 PRICE3:N10.2 PRICE4:N10.2 " +
	"PRICE5:N10.2 PRICE6:N10.2 PRICE7:N10.2 PRICE8:N10.2 PRICE9:N10.2 PRICE10:N10.2 PRICE11:N10.2 PRICE12:N10.2 PRICE13:N10.2 PRICE14:N10.2\n" +
"1|Burger|1|0|T|F|12.00|13.00\n" +
"2|Fries|1|0|T|F|4.00\n" +
"3|Soda|1|0|F|F|2.00\n" +
"=WEBMENU.DBF REF_NO:N6 OOALIAS:C30 LONG_DESC:C100\n" +
"1|Classic Burger|Beef burger with lettuce and tomato\n" +
"=PAGES.DBF PAGE_NUM:N4 PAGE_NAME:C20 PAGE_TYPE:N2 INACTIVE:L OOALIAS:C30 GRP_SCHED:C4\n" +
"1|Food|1|F||1\n" +
"2|Drinks|2|F||0\n" +
"=PAGETYPE.DBF PAGE_TYPE:N2 PAGE_DESC:C20 TAXCODE:C2 TAXCODE2:C2\n" +
"1|Food|1|\n" +
"2|Beverage|1|\n" +
"=PAGESCHD.DBF GRP_SCHED:C4 TASK_FREQ:N2 TASK_DATA:N4 START_TIME:C8 END_TIME:C8\n" +
"1|0|0|11:00:00|22:00:00\n" +
"=SIDESEL.DBF REF_NO:N6 SIDE_REF:N4 MODSCREEN:N2\n" +
"=MODSET.DBF MSET_ID:N4 MSET_NAME:C20\n" +
"=MODDET.DBF MSET_ID:N4 REF_NO:N6 SEQ_NO:N3\n" +
"=SIDELIST.DBF SIDE_STR:C60 SEQ_NO:N3\n" +
"=PIZZADEF.DBF MENU_PAGE:N4\n" +
"=CUSTOMER.DBF CUST_ID:N8 LAST_NAME:C30 EMAIL:C50\n" +
"1|Smith|smith@example.com\n" +
"=CUSTPHON.DBF CUST_ID:N8 PHONE_ID:N4 PHONE:C15 TYPE_ID:N2\n" +
"1|1|5550101|2\n" +
"=CUSTADDR.DBF CUST_ID:N8 ADDRESS_ID:N4 ADDRESS:C40 CITY:C25 STATE:C2 ZIP:C10\n" +
"1|1|1 Main St|Springfield|IL|62701\n" +
"=PHONETYP.DBF TYPE_ID:N2 NAME:C20\n" +
"1|Home\n" +
"2|Cell\n" +
"=DELCODES.DBF DEL_CODE:N2 DEL_DESC:C20 DEL_CONSUM:L\n" +
"1|Void|F\n" +
"=DISCOUNT.DBF DISC_NO:N4 DISC_NAME:C20\n" +
"1|Happy Hour\n" +
"=COUPONS.DBF COU_REF:N4 COU_NAME:C20\n" +
"1|Free Soda\n" +
"=TIPOPAG.DBF TPAGO_NO:N3 TPAGO_NAME:C20 SUBCASHDUE:L DEBIT_FLAG:L GC_FLAG:L VMC_FLAG:L\n" +
"1|Cash|F|F|F|F\n" +
"2|Visa|F|F|F|T\n" +
"=TAXTBL.DBF " + Taxes +
"Sales Tax|8.000|0|F\n" +
"=TAXTBL2.DBF " + Taxes +
"Liquor Tax|2.000|0|F\n" +
"=REVCENT.DBF REV_CENTER:N2 RC_NAME:C20 RC_CASHPRG:N2\n" +
"1|Dining|0\n" +
"2|Online|0\n" +
"=STAT11.DBF TABLE_NO:N4 TABLE_NAME:C10 TABLE_DESC:C20 TABLE_GRP:N2 BTN_SHAPE:N2 TABLE_ENAB:L TABLE_LOCK:L\n" +
"1|T1|Window|1|1|T|F\n" +
"2|T2|Patio|1|1|T|F\n" +
"=TBLGRP01.DBF TCFG_NO:N2 TCFG_DESC:C20\n" +
"1|Main Room\n" +
"=BARTAB.DBF BTAB_SREC:N8 BTAB_STN:N3\n";

	static readonly Encoding Enc = Encoding.GetEncoding(28591);

	public static int Main(string[] args)
	{
		if (args.Length != 1) { Console.Error.WriteLine("usage: PosData <folder>"); return 1; }
		Make(args[0]);
		Console.WriteLine("POS data folder written: " + Path.GetFullPath(args[0]));
		return 0;
	}

	public static void Make(string folder)
	{
		Directory.CreateDirectory(folder);
		string name = null;
		List<string> fields = null;
		List<string[]> rows = new List<string[]>();
		foreach (string line in (Tables + "=").Split('\n'))
		{
			if (!line.StartsWith("=")) { if (line.Length > 0) rows.Add(line.Split('|')); continue; }
			if (name != null) WriteDbf(Path.Combine(folder, name), fields, rows);
			string[] parts = line.Substring(1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			name = parts.Length > 0 ? parts[0] : null;
			fields = new List<string>(parts);
			if (name != null) fields.RemoveAt(0);
			rows.Clear();
		}
		WriteMem(Path.Combine(folder, "syscnfg.scr"), new[] { "SYS_SERIAL", "RM-000123", "SYS_VERSIO", "7.2" });
		foreach (string exe in new[] { "POSLink.exe", "rmpos.exe", "rmwin.exe" })
			File.Copy(typeof(PosData).Assembly.Location, Path.Combine(folder, exe), true);
	}

	// The stored EMP_PSWD form of a PIN: what the plug-in's EncryptString gives for it. The POS's
	// own PIN encoding is in no file here, so this folder follows the plug-in.
	static string Pin(string pin)
	{
		char[] c = pin.ToCharArray();
		for (int i = 0; i < c.Length; i++) c[i] = (char)(c[i] + 17 + i);
		return new string(c);
	}

	// dBASE III table: 32-byte header, 32-byte field descriptors, 0x0D, fixed-length records
	// (first byte ' ' or '*' deleted), 0x1A.
	static void WriteDbf(string path, List<string> fields, List<string[]> rows)
	{
		int recordLength = 1;
		var defs = new List<Tuple<string, char, int, int>>();
		foreach (string f in fields)
		{
			string[] nt = f.Split(':');
			char type = nt[1][0];
			string[] size = nt[1].Substring(1).Split('.');
			int length = type == 'D' ? 8 : type == 'L' ? 1 : int.Parse(size[0]);
			int decimals = size.Length > 1 ? int.Parse(size[1]) : 0;
			defs.Add(Tuple.Create(nt[0], type, length, decimals));
			recordLength += length;
		}
		int headerLength = 32 + 32 * defs.Count + 1;
		using (var w = new BinaryWriter(File.Create(path)))
		{
			DateTime now = DateTime.Now;
			w.Write((byte)0x03);
			w.Write(new[] { (byte)(now.Year - 1900), (byte)now.Month, (byte)now.Day });
			w.Write(rows.Count);
			w.Write((ushort)headerLength);
			w.Write((ushort)recordLength);
			w.Write(new byte[20]);
			foreach (var d in defs)
			{
				byte[] desc = new byte[32];
				Enc.GetBytes(d.Item1, 0, d.Item1.Length, desc, 0);
				desc[11] = (byte)d.Item2;
				desc[16] = (byte)d.Item3;
				desc[17] = (byte)d.Item4;
				w.Write(desc);
			}
			w.Write((byte)0x0D);
			foreach (string[] row in rows)
			{
				if (row.Length > defs.Count) throw new FormatException(path + ": a row of " + row.Length + " values for " + defs.Count + " fields");
				var rec = new StringBuilder(" ");
				for (int i = 0; i < defs.Count; i++)
				{
					string v = i < row.Length ? row[i] : "";
					if (v.StartsWith("{pin:")) v = Pin(v.Substring(5, v.Length - 6));
					bool number = defs[i].Item2 == 'N';
					if (number && v.Length > 0) v = double.Parse(v, CultureInfo.InvariantCulture).ToString("F" + defs[i].Item4, CultureInfo.InvariantCulture);
					rec.Append(number ? v.PadLeft(defs[i].Item3) : v.PadRight(defs[i].Item3));
				}
				w.Write(Enc.GetBytes(rec.ToString()));
			}
			w.Write((byte)0x1A);
		}
	}

	// Memory-variable file (as RESTORE FROM reads it): per variable a 32-byte header (name in 11
	// bytes, type 'C'|0x80, 4 bytes, length with the closing zero, decimals, 14 bytes) and then the
	// zero-terminated text; 0x1A at the end. Here only character variables: name/value pairs.
	static void WriteMem(string path, string[] nameValues)
	{
		using (var w = new BinaryWriter(File.Create(path)))
		{
			for (int i = 0; i < nameValues.Length; i += 2)
			{
				byte[] head = new byte[32];
				Enc.GetBytes(nameValues[i], 0, nameValues[i].Length, head, 0);
				head[11] = (byte)('C' | 0x80);
				head[16] = (byte)(nameValues[i + 1].Length + 1);
				w.Write(head);
				w.Write(Enc.GetBytes(nameValues[i + 1]));
				w.Write((byte)0);
			}
			w.Write((byte)0x1A);
		}
	}
}
