// Stand-in for the POS program's link (PosLink): takes the plug-in's requests, records them
// for a tester and answers; it changes no POS table.
using System;

public class PosLink
{
	public PosLink(string dbName) { throw new NotImplementedException(); }

	public string PosLinkMessageResult { get; private set; }
	public string POSLinkOpResponse { get; private set; }
	public string POSLinkOpLongResponse { get; private set; }

	public bool AlrizoOperation(int employee, int cashier, int change, int table, int server, int input, int station, string request)
	{ throw new NotImplementedException(); }

	public bool FinalizeCheck(int employee, int cashier, int change, int terminal, int server, int input, int station)
	{ throw new NotImplementedException(); }
}
