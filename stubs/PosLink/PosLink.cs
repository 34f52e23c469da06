// Stand-in for the POS program's link (PosLink). It changes no POS table: it checks each request
// is well-formed XML, records it and answers.
//  - Every request is kept in PosLink.Requests and, when the environment variable POSLINK_DIR
//    names a folder, written there as NNNN-<action>.xml (FinalizeCheck as a small XML of its
//    arguments), so a tester can read them from any process.
//  - It answers success ("Command: <action>, OK"), with POSLinkOpResponse / POSLinkOpLongResponse
//    taken from POSLINK_RESPONSE / POSLINK_LONGRESPONSE (empty when unset).
//  - When POSLINK_FAIL is set, every request answers failure with that text as the message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class PosLink
{
	public static readonly List<string> Requests = new List<string>();

	// dbName: the POS folder; the stand-in reads nothing there.
	public PosLink(string dbName)
	{
		PosLinkMessageResult = POSLinkOpResponse = POSLinkOpLongResponse = "";
	}

	public string PosLinkMessageResult { get; private set; }
	public string POSLinkOpResponse { get; private set; }
	public string POSLinkOpLongResponse { get; private set; }

	public bool AlrizoOperation(int employee, int saleType, int saleArea, int table, int transNo, int seatNo, int station, string request)
	{
		string action;
		try
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(request);
			action = doc.DocumentElement.GetAttribute("action");
		}
		catch (XmlException ex)
		{
			PosLinkMessageResult = "Command: ?, Invalid request: " + ex.Message;
			POSLinkOpResponse = POSLinkOpLongResponse = "";
			return false;
		}
		return Answer(action, request);
	}

	public bool FinalizeCheck(int employee, int saleType, int saleArea, int table, int transNo, int seatNo, int station)
	{
		return Answer("FinalizeCheck", string.Format(
			"<FinalizeCheck employee=\"{0}\" saleType=\"{1}\" saleArea=\"{2}\" table=\"{3}\" transNo=\"{4}\" seatNo=\"{5}\" station=\"{6}\"/>",
			employee, saleType, saleArea, table, transNo, seatNo, station));
	}

	bool Answer(string action, string request)
	{
		lock (Requests)
		{
			Requests.Add(request);
			string dir = Environment.GetEnvironmentVariable("POSLINK_DIR");
			if (!string.IsNullOrEmpty(dir))
			{
				Directory.CreateDirectory(dir);
				int n = Directory.GetFiles(dir, "*.xml").Length + 1;
				File.WriteAllText(Path.Combine(dir, string.Format("{0:D4}-{1}.xml", n, action)), request);
			}
		}
		string fail = Environment.GetEnvironmentVariable("POSLINK_FAIL");
		if (!string.IsNullOrEmpty(fail))
		{
			PosLinkMessageResult = fail;
			POSLinkOpResponse = POSLinkOpLongResponse = "";
			return false;
		}
		PosLinkMessageResult = string.Format("Command: {0}, OK", action);
		POSLinkOpResponse = Environment.GetEnvironmentVariable("POSLINK_RESPONSE") ?? "";
		POSLinkOpLongResponse = Environment.GetEnvironmentVariable("POSLINK_LONGRESPONSE") ?? "";
		return true;
	}
}
