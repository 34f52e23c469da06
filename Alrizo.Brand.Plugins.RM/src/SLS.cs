/*
 * Supplies the text names of fields as public static strings, grouped into static classes, and
 * each value is spelled exactly like its identifier. There is no logic here: other code reads a
 * member such as SLSFields.BILL_NO and uses the returned string "BILL_NO" wherever a field name is
 * needed. Each class fills its fields in its own static initializer before they are first used, so
 * callers need no setup and no call order. Many names recur in several classes, and equal
 * spellings in different classes are equal strings.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// These members are static but neither readonly nor const. Any assignment anywhere in the
    /// process therefore changes the name that every later reader sees. Because they are not
    /// constants, they also cannot serve as switch case labels, attribute arguments or default
    /// parameter values; any of those uses needs a literal or a const instead.
    /// </summary>
    public static class SLSFields
    {
        /// <summary>
        /// The same "BILL_NO" text also appears in SDETFields, CONFIGFields, TAXFields, PMTFields,
        /// DSCFields and DELIVERYFields, so values taken from any of these classes compare equal.
        /// Editing the text here changes only this class's copy and leaves the others as they were.
        /// </summary>
        public static string BILL_NO = "BILL_NO";
        /// <summary>
        /// FACT_NO and SESSION_NO also appear in CONFIGFields with the same spelling, so the two
        /// classes give equal strings for them.
        /// </summary>
        public static string FACT_NO = "FACT_NO";
        public static string SESSION_NO = "SESSION_NO";
        /// <summary>
        /// "TABLE" is a different string from STATFields.TABLE_NO, so the two never match each
        /// other; which class a caller reads from decides which name it gets.
        /// </summary>
        public static string TABLE = "TABLE";
        public static string SEAT_NO = "SEAT_NO";
        /// <summary>
        /// WAITER and WAITER0 further down are separate names, because a trailing zero makes a
        /// different string. The same holds for SURCHARGE0 here, PRC_LVL0 in SDETFields and EMP_NO0
        /// in DELIVERYFields.
        /// </summary>
        public static string WAITER = "WAITER";
        public static string PEOPLE_NO = "PEOPLE_NO";
        /// <summary>
        /// PAY_TYPE, RECEIVED, ACCOUNT_NO, CASH_BACK and SURCHARGE in this class are spelled
        /// exactly as in PMTFields, so either class can supply those names.
        /// </summary>
        public static string PAY_TYPE = "PAY_TYPE";
        /// <summary>
        /// DISC_TYPE is shared with DSCFields and DISCOUNTFields. DISC_PCT below is shared with
        /// DISCOUNTFields, and TAXABLE with DSCFields.
        /// </summary>
        public static string DISC_TYPE = "DISC_TYPE";
        public static string OPEN_TIME = "OPEN_TIME";
        /// <summary>
        /// "DATE" and "BILL_DATE" are separate names, and neither is a prefix match that ordinal
        /// string equality would accept for the other.
        /// </summary>
        public static string DATE = "DATE";
        public static string BILL_TIME = "BILL_TIME";
        public static string BILL_DATE = "BILL_DATE";
        public static string PRINTED = "PRINTED";
        public static string POSTED = "POSTED";
        public static string TOTAL = "TOTAL";
        public static string RECEIVED = "RECEIVED";
        public static string TAXES = "TAXES";
        public static string AUTO_GRAT = "AUTO_GRAT";
        /// <summary>
        /// LOGIN_REF2 is its own string, not a variant of LOGIN_REF; an equality test against one
        /// never matches the other.
        /// </summary>
        public static string LOGIN_REF = "LOGIN_REF";
        public static string LOGIN_REF2 = "LOGIN_REF2";
        public static string CASH_DRAW = "CASH_DRAW";
        public static string SALE_TYPE = "SALE_TYPE";
        public static string SALE_AREA = "SALE_AREA";
        public static string ACC_POSTED = "ACC_POSTED";
        public static string DISCOUNT = "DISCOUNT";
        public static string DOLLARDISC = "DOLLARDISC";
        public static string TAXABLE = "TAXABLE";
        public static string PRT_TIME = "PRT_TIME";
        public static string PRT_DATE = "PRT_DATE";
        public static string DISC_PCT = "DISC_PCT";
        public static string HIDDEN = "HIDDEN";
        public static string TAX_TABLE = "TAX_TABLE";
        public static string ACCOUNT_NO = "ACCOUNT_NO";
        public static string REV_CENTER = "REV_CENTER";
        public static string PHONE = "PHONE";
        /// <summary>
        /// CUST_ID has the same spelling in CUSTOMERFields.
        /// </summary>
        public static string CUST_ID = "CUST_ID";
        public static string PHONE_ID = "PHONE_ID";
        public static string GRATOVRPCT = "GRATOVRPCT";
        public static string GRATOVRAMT = "GRATOVRAMT";
        public static string NOTE = "NOTE";
        public static string SLS_NAME = "SLS_NAME";
        public static string CASH_BACK = "CASH_BACK";
        public static string TRANS_ID = "TRANS_ID";
        public static string START_STN = "START_STN";
        public static string SETTLE_STN = "SETTLE_STN";
        public static string SETTLE_EMP = "SETTLE_EMP";
        public static string WAITER0 = "WAITER0";
        /// <summary>
        /// SEND_TIME also appears in SDETFields and DELIVERYFields. DSEND_DATE, DSEND_TIME and
        /// RETN_TIME below also appear in DELIVERYFields with identical text.
        /// </summary>
        public static string SEND_TIME = "SEND_TIME";
        public static string DSEND_DATE = "DSEND_DATE";
        public static string DSEND_TIME = "DSEND_TIME";
        public static string ASSG_TIME = "ASSG_TIME";
        public static string TRAY_REF = "TRAY_REF";
        public static string NOTAXAMT = "NOTAXAMT";
        public static string RETN_TIME = "RETN_TIME";
        public static string ADDRESS_ID = "ADDRESS_ID";
        public static string ADDR_MODE = "ADDR_MODE";
        public static string ADVCONVERT = "ADVCONVERT";
        public static string READY_TIME = "READY_TIME";
        public static string DLV_TIME = "DLV_TIME";
        /// <summary>
        /// HASH_TOTAL is not the same string as HASH_STAT in SDETFields and MENUFields.
        /// </summary>
        public static string HASH_TOTAL = "HASH_TOTAL";
        /// <summary>
        /// SQLSTATE appears in nineteen of the twenty-one classes in this namespace. SIDESELFields
        /// and MODDETFields have no such member, so generic code that expects X.SQLSTATE on every
        /// class will not compile for those two.
        /// </summary>
        public static string SQLSTATE = "SQLSTATE";
        /// <summary>
        /// TEAM_ID matches STATFields.TEAM_ID exactly.
        /// </summary>
        public static string TEAM_ID = "TEAM_ID";
        public static string TEAM_ON = "TEAM_ON";
        public static string TEAM_SPLIT = "TEAM_SPLIT";
        public static string SURCHARGE = "SURCHARGE";
        public static string SURCHARGE0 = "SURCHARGE0";
        /// <summary>
        /// NCASHDUE and CASHDUE, like NCASHTOTAL and CASHTOTAL, differ only by the leading N.
        /// Dropping that letter by mistake still compiles and silently selects the other name.
        /// </summary>
        public static string NCASHDUE = "NCASHDUE";
        public static string CASHDUE = "CASHDUE";
        public static string CASHTOTAL = "CASHTOTAL";
        public static string NCASHTOTAL = "NCASHTOTAL";
    }

    /// <summary>
    /// Field initializers in a static class run in textual order, but none of them reads another
    /// field. Reordering lines is therefore harmless, while removing one breaks every reference to
    /// it at compile time.
    /// </summary>
    public static class SDETFields
    {
        public static string BILL_NO = "BILL_NO";
        /// <summary>
        /// REF_NO is spelled identically in SIDESELFields, MODDETFields, PLEVELSFields, MENUFields
        /// and WEBMENUFields.
        /// </summary>
        public static string REF_NO = "REF_NO";
        public static string QUANTY = "QUANTY";
        public static string PRICE_PAID = "PRICE_PAID";
        public static string RAW_PRICE = "RAW_PRICE";
        public static string COST = "COST";
        public static string POSTED = "POSTED";
        public static string EMP_NO = "EMP_NO";
        public static string DEL_CODE = "DEL_CODE";
        public static string PRC_ADJ = "PRC_ADJ";
        public static string TWO4ONE = "TWO4ONE";
        /// <summary>
        /// DISC_NO is shared with DSCFields and DISCOUNTFields, and COU_REC below is shared with
        /// DSCFields.
        /// </summary>
        public static string DISC_NO = "DISC_NO";
        public static string PRC_LVL = "PRC_LVL";
        /// <summary>
        /// PRC_LVL0 and PRC_LVL are separate strings, so a lookup has to use the exact one it
        /// means.
        /// </summary>
        public static string PRC_LVL0 = "PRC_LVL0";
        public static string ISCOUPON = "ISCOUPON";
        public static string ITEM_ADJ = "ITEM_ADJ";
        public static string VAT_ADJ = "VAT_ADJ";
        public static string DISC_ADJ = "DISC_ADJ";
        /// <summary>
        /// PRICEMULT and INVMULT have the same spelling in MENUFields.
        /// </summary>
        public static string PRICEMULT = "PRICEMULT";
        public static string INVMULT = "INVMULT";
        public static string GD_NO = "GD_NO";
        public static string SEND_TIME = "SEND_TIME";
        public static string ADJ_NO = "ADJ_NO";
        public static string REFUNDFLAG = "REFUNDFLAG";
        /// <summary>
        /// COU_REC here equals DSCFields.COU_REC, and COUPITEM is a different string from it.
        /// </summary>
        public static string COU_REC = "COU_REC";
        public static string COUPITEM = "COUPITEM";
        public static string HASH_STAT = "HASH_STAT";
        public static string ORD_DATE = "ORD_DATE";
        public static string ORD_TIME = "ORD_TIME";
        /// <summary>
        /// SPEC_INST here and in WEBMENUFields has an underscore that MENUFields.SPECINST lacks, so
        /// those names never compare equal.
        /// </summary>
        public static string SPEC_INST = "SPEC_INST";
        public static string MODOF = "MODOF";
        /// <summary>
        /// MODSCREEN is also a member of SIDESELFields.
        /// </summary>
        public static string MODSCREEN = "MODSCREEN";
        public static string ALL_SEAT = "ALL_SEAT";
        public static string SWIPE_EMP = "SWIPE_EMP";
        public static string FREE_MOD = "FREE_MOD";
        /// <summary>
        /// REF_NO2 is a separate name from REF_NO, not a second value stored under it.
        /// </summary>
        public static string REF_NO2 = "REF_NO2";
        public static string SQLSTATE = "SQLSTATE";
    }

    /// <summary>
    /// PAGE_NUM is shared with MENUFields. PAGE_ACCOU is shared with PAGETYPEFields, and PAGE_TYPE
    /// with PAGETYPEFields and DISCOUNTFields.
    /// </summary>
    public static class PAGESFields
    {
        public static string PAGE_NUM = "PAGE_NUM";
        public static string PAGE_NAME = "PAGE_NAME";
        /// <summary>
        /// Every name in this namespace is at most ten characters long, which is why strings such
        /// as PAGE_ACCOU and TABLE_PHON end where they do. A new entry that keeps to ten characters
        /// stays consistent with the rest.
        /// </summary>
        public static string PAGE_ACCOU = "PAGE_ACCOU";
        public static string PAGE_TYPE = "PAGE_TYPE";
        public static string PAGE_COLOR = "PAGE_COLOR";
        /// <summary>
        /// BMP_FILE also appears in STATFields and MENUFields, and ALIAS_REF, SEC_LEVEL and
        /// INACTIVE also appear in MENUFields.
        /// </summary>
        public static string BMP_FILE = "BMP_FILE";
        public static string ALIAS_REF = "ALIAS_REF";
        public static string SEC_LEVEL = "SEC_LEVEL";
        public static string INACTIVE = "INACTIVE";
        /// <summary>
        /// ISCOUPON has the same text in SDETFields.
        /// </summary>
        public static string ISCOUPON = "ISCOUPON";
        /// <summary>
        /// GRP_SCHED, CAT_NO, SEATPROMPT and MOD_TYPE here are also members of MENUFields.
        /// </summary>
        public static string GRP_SCHED = "GRP_SCHED";
        public static string HALFHEIGHT = "HALFHEIGHT";
        public static string CAT_NO = "CAT_NO";
        public static string SEATPROMPT = "SEATPROMPT";
        public static string SQLSTATE = "SQLSTATE";
        /// <summary>
        /// OOALIAS is shared with WEBMENUFields.
        /// </summary>
        public static string OOALIAS = "OOALIAS";
        public static string MOD_TYPE = "MOD_TYPE";
        public static string HIRES_IMG = "HIRES_IMG";
        public static string PAGE_FUNC = "PAGE_FUNC";
    }

    /// <summary>
    /// PAGE_ACCOU and PAGE_TYPE in this class equal the PAGESFields members of the same name.
    /// POST_OLR is shared with MENUFields.
    /// </summary>
    public static class PAGETYPEFields
    {
        public static string PAGE_DESC = "PAGE_DESC";
        public static string PAGE_ACCOU = "PAGE_ACCOU";
        public static string TAXCODE = "TAXCODE";
        /// <summary>
        /// TAXCODE2 is a separate string from TAXCODE; the digit is part of the name and is not an
        /// index appended at run time.
        /// </summary>
        public static string TAXCODE2 = "TAXCODE2";
        public static string PAGE_DRINK = "PAGE_DRINK";
        public static string GRAT_PCT = "GRAT_PCT";
        public static string GRAT_TAX = "GRAT_TAX";
        public static string GRAT_DISC = "GRAT_DISC";
        public static string PAGE_PRMAT = "PAGE_PRMAT";
        public static string PAGE_TYPE = "PAGE_TYPE";
        public static string TAX_CAT = "TAX_CAT";
        public static string MODS_ON = "MODS_ON";
        public static string PAGE_FOOD = "PAGE_FOOD";
        public static string POST_OLR = "POST_OLR";
        public static string HASH_ACCOU = "HASH_ACCOU";
        public static string SQLSTATE = "SQLSTATE";
    }

    /// <summary>
    /// Most members here start with TABLE_, a few use the shorter TBL_ prefix, and the rest use
    /// neither. Each prefix is part of the literal, so "TABLE_" plus "PREF" and "TBL_" plus "PREF"
    /// produce two different names, and both exist in this class.
    /// </summary>
    public static class STATFields
    {
        public static string TABLE_NO = "TABLE_NO";
        /// <summary>
        /// OPEN_TIME is shared with SLSFields. PRINT_DATE and PRINT_TIME are shared with
        /// DELIVERYFields.
        /// </summary>
        public static string OPEN_DATE = "OPEN_DATE";
        public static string OPEN_TIME = "OPEN_TIME";
        public static string PRINT_DATE = "PRINT_DATE";
        public static string PRINT_TIME = "PRINT_TIME";
        public static string TABLE_GRP = "TABLE_GRP";
        public static string TABLE_MODE = "TABLE_MODE";
        public static string TABLE_WTR = "TABLE_WTR";
        public static string TABLE_DESC = "TABLE_DESC";
        public static string TABLE_MIN = "TABLE_MIN";
        public static string TABLE_MAX = "TABLE_MAX";
        public static string TABLE_SMOK = "TABLE_SMOK";
        public static string TABLE_DATE = "TABLE_DATE";
        public static string TABLE_TIME = "TABLE_TIME";
        public static string TABLE_AREA = "TABLE_AREA";
        public static string TABLE_LOCK = "TABLE_LOCK";
        public static string TABLE_STAT = "TABLE_STAT";
        public static string TABLE_TIP = "TABLE_TIP";
        public static string TABLE_TPCT = "TABLE_TPCT";
        public static string TABLE_PHON = "TABLE_PHON";
        public static string TABLE_NAME = "TABLE_NAME";
        public static string TABLE_ROW = "TABLE_ROW";
        public static string TABLE_COL = "TABLE_COL";
        public static string TABLE_ENAB = "TABLE_ENAB";
        public static string TABLE_SREC = "TABLE_SREC";
        public static string TABLE_RC = "TABLE_RC";
        public static string TABLE_ITMS = "TABLE_ITMS";
        public static string TABLE_PREF = "TABLE_PREF";
        public static string BMP_FILE = "BMP_FILE";
        public static string HORZ_MULT = "HORZ_MULT";
        public static string VERT_MULT = "VERT_MULT";
        public static string BTN_SHAPE = "BTN_SHAPE";
        public static string IMAGE_SET = "IMAGE_SET";
        /// <summary>
        /// MERGE_TO, TBL_TRANS and TBL_NCUST occur only in this class.
        /// </summary>
        public static string MERGE_TO = "MERGE_TO";
        public static string TBL_TRANS = "TBL_TRANS";
        public static string TBL_PREF = "TBL_PREF";
        public static string TBL_NCUST = "TBL_NCUST";
        public static string SQLSTATE = "SQLSTATE";
        public static string TEAM_ID = "TEAM_ID";
    }

    /// <summary>
    /// Several numbered groups live here: EMP_RATE1 to EMP_RATE5, OT_RATE1 to OT_RATE5 and EMP_JC1
    /// to EMP_JC5 each run from 1 to 5, while EMP_TXT1 to EMP_TXT3 stop at 3. For example,
    /// "EMP_RATE" + 5 gives "EMP_RATE5", which exists, but "EMP_RATE" + 6 or "EMP_TXT" + 4 matches
    /// no member.
    /// </summary>
    public static class EMPLOYEEFields
    {
        /// <summary>
        /// EMP_NO also appears in SDETFields and DELIVERYFields.
        /// </summary>
        public static string EMP_NO = "EMP_NO";
        public static string EMP_NAME = "EMP_NAME";
        /// <summary>
        /// EMP_NAME2 is its own name rather than a numbered member of a group; there is no
        /// EMP_NAME1.
        /// </summary>
        public static string EMP_NAME2 = "EMP_NAME2";
        /// <summary>
        /// EMP_PASS, EMP_PSWD and BO_PWD below are three distinct strings, so none of them can
        /// stand in for another.
        /// </summary>
        public static string EMP_PASS = "EMP_PASS";
        public static string EMP_PHONE = "EMP_PHONE";
        public static string EMP_STREET = "EMP_STREET";
        public static string EMP_CITY = "EMP_CITY";
        public static string EMP_STATE = "EMP_STATE";
        public static string EMP_ZIP = "EMP_ZIP";
        public static string EMP_LOG = "EMP_LOG";
        public static string EMP_RATE1 = "EMP_RATE1";
        public static string EMP_RATE2 = "EMP_RATE2";
        public static string EMP_RATE3 = "EMP_RATE3";
        public static string EMP_RATE4 = "EMP_RATE4";
        public static string EMP_RATE5 = "EMP_RATE5";
        public static string EMP_TXT1 = "EMP_TXT1";
        public static string EMP_TXT2 = "EMP_TXT2";
        public static string EMP_TXT3 = "EMP_TXT3";
        public static string EMP_ACCT = "EMP_ACCT";
        public static string EMP_PSWD = "EMP_PSWD";
        public static string EMP_CALL = "EMP_CALL";
        public static string EMP_JC1 = "EMP_JC1";
        public static string EMP_JC2 = "EMP_JC2";
        public static string EMP_JC3 = "EMP_JC3";
        public static string EMP_JC4 = "EMP_JC4";
        public static string EMP_JC5 = "EMP_JC5";
        public static string EMP_RECNO = "EMP_RECNO";
        public static string EMP_LEVEL = "EMP_LEVEL";
        public static string EMP_HOURS = "EMP_HOURS";
        public static string EMP_DRIVER = "EMP_DRIVER";
        public static string EMP_NOTE = "EMP_NOTE";
        public static string EMP_ACTIVE = "EMP_ACTIVE";
        public static string EMP_BREAK = "EMP_BREAK";
        public static string EMP_ADATE = "EMP_ADATE";
        public static string EMP_ATIME = "EMP_ATIME";
        public static string EMP_AWAY = "EMP_AWAY";
        public static string EMP_FINGER = "EMP_FINGER";
        public static string EMP_FINGP = "EMP_FINGP";
        public static string OT_RATE1 = "OT_RATE1";
        public static string OT_RATE2 = "OT_RATE2";
        public static string OT_RATE3 = "OT_RATE3";
        public static string OT_RATE4 = "OT_RATE4";
        public static string OT_RATE5 = "OT_RATE5";
        public static string JOB_SECLVL = "JOB_SECLVL";
        public static string OUT_SECLVL = "OUT_SECLVL";
        public static string EMP_JOB = "EMP_JOB";
        public static string EMP_SAL = "EMP_SAL";
        public static string EMP_SRATE = "EMP_SRATE";
        public static string HIRE_DATE = "HIRE_DATE";
        public static string LEAVE_DATE = "LEAVE_DATE";
        public static string STRONG_NFO = "STRONG_NFO";
        /// <summary>
        /// PAYROLL_ID matches CONFIGFields.PAYROLL_ID exactly.
        /// </summary>
        public static string PAYROLL_ID = "PAYROLL_ID";
        public static string SQLSTATE = "SQLSTATE";
        public static string EMP_EMAIL = "EMP_EMAIL";
        public static string BO_PWD = "BO_PWD";
        public static string BO_SECLVL = "BO_SECLVL";
        public static string ST_ALL = "ST_ALL";
        public static string ST_REORD = "ST_REORD";
    }

    /// <summary>
    /// SESSION_NO, BILL_NO and FACT_NO are shared with SLSFields, and EXCH_RATE is shared with
    /// PMTFields.
    /// </summary>
    public static class CONFIGFields
    {
        public static string REST_NAME = "REST_NAME";
        public static string MAX_TABLES = "MAX_TABLES";
        public static string MENU_SEL = "MENU_SEL";
        public static string SALES_SUFX = "SALES_SUFX";
        public static string YEAR_SUFX = "YEAR_SUFX";
        public static string SESSION_NO = "SESSION_NO";
        public static string BILL_NO = "BILL_NO";
        public static string FACT_NO = "FACT_NO";
        public static string SALES_TAX = "SALES_TAX";
        public static string MSTR_CODE = "MSTR_CODE";
        public static string PASS_CODE = "PASS_CODE";
        public static string CNTRL_CODE = "CNTRL_CODE";
        public static string QUAL_ONOFF = "QUAL_ONOFF";
        public static string PASS_ONOFF = "PASS_ONOFF";
        public static string LOG_ONOFF = "LOG_ONOFF";
        public static string SIDE_ONOFF = "SIDE_ONOFF";
        public static string COVER_ITEM = "COVER_ITEM";
        /// <summary>
        /// MESSAGE_1 to MESSAGE_4 put an underscore before the digit. "MESSAGE_" + 3 gives
        /// "MESSAGE_3", which exists, whereas "MESSAGE" + 3 gives "MESSAGE3", which does not.
        /// </summary>
        public static string MESSAGE_1 = "MESSAGE_1";
        public static string MESSAGE_2 = "MESSAGE_2";
        public static string MESSAGE_3 = "MESSAGE_3";
        public static string MESSAGE_4 = "MESSAGE_4";
        public static string START_CASH = "START_CASH";
        public static string END_CASH = "END_CASH";
        public static string SESSION_TP = "SESSION_TP";
        public static string SESS_KEY = "SESS_KEY";
        public static string TIP_RATE = "TIP_RATE";
        /// <summary>
        /// START_DATE also appears in DELIVERYFields.
        /// </summary>
        public static string START_DATE = "START_DATE";
        public static string END_DATE = "END_DATE";
        public static string LAST_UPDT = "LAST_UPDT";
        public static string STREET = "STREET";
        public static string CITY = "CITY";
        public static string STATE = "STATE";
        public static string TELEF_NO = "TELEF_NO";
        public static string TAX_ID = "TAX_ID";
        public static string CATEGORY = "CATEGORY";
        public static string BULL_UPDT = "BULL_UPDT";
        public static string PRI_CURR = "PRI_CURR";
        public static string SEC_CURR = "SEC_CURR";
        public static string EXCH_RATE = "EXCH_RATE";
        public static string SEC_DECS = "SEC_DECS";
        public static string PAY_START = "PAY_START";
        public static string PAY_END = "PAY_END";
        public static string MENU_UPDT = "MENU_UPDT";
        public static string MAC_UPDT = "MAC_UPDT";
        public static string PAY_DOW = "PAY_DOW";
        public static string PAY_DUR = "PAY_DUR";
        public static string PAY_THRESH = "PAY_THRESH";
        public static string PAY_MULT = "PAY_MULT";
        public static string PAYPDFLAG = "PAYPDFLAG";
        public static string INV_SESS = "INV_SESS";
        public static string TAB_UPDT = "TAB_UPDT";
        public static string DLV_UPDT = "DLV_UPDT";
        public static string MISC_UPDT = "MISC_UPDT";
        public static string MEMO_MSG = "MEMO_MSG";
        public static string LABORSTART = "LABORSTART";
        public static string TRAIN_DIR = "TRAIN_DIR";
        public static string DRV_UPDT = "DRV_UPDT";
        public static string FIXEDCOSTS = "FIXEDCOSTS";
        public static string STRONG_EXP = "STRONG_EXP";
        public static string ADMIN_LVL = "ADMIN_LVL";
        public static string OFFLINECC = "OFFLINECC";
        public static string SMTPSERVER = "SMTPSERVER";
        public static string SMTPUSER = "SMTPUSER";
        public static string SMTPPSWD = "SMTPPSWD";
        public static string ADMINEMAIL = "ADMINEMAIL";
        public static string SMTP_POS = "SMTP_POS";
        public static string SMTP_ALRT = "SMTP_ALRT";
        public static string SMTP_BO = "SMTP_BO";
        public static string SMTP_REP = "SMTP_REP";
        public static string SSL = "SSL";
        public static string CFD_ENAB = "CFD_ENAB";
        public static string CHAIN_ID = "CHAIN_ID";
        public static string STORE_ID = "STORE_ID";
        public static string CFDSERVER = "CFDSERVER";
        public static string CFDPORT = "CFDPORT";
        public static string CFDUSER = "CFDUSER";
        public static string CFDPSWD = "CFDPSWD";
        public static string USFMERCHID = "USFMERCHID";
        public static string PAYROLL_ID = "PAYROLL_ID";
        /// <summary>
        /// PAY_MULT2 is a separate name from PAY_MULT above.
        /// </summary>
        public static string PAY_MULT2 = "PAY_MULT2";
        public static string AG_CODE = "AG_CODE";
        public static string SQLSTATE = "SQLSTATE";
    }

    /// <summary>
    /// SEQ_NO is spelled identically in MODDETFields.
    /// </summary>
    public static class SIDELISTFields
    {
        public static string SIDE_STR = "SIDE_STR";
        public static string SEQ_NO = "SEQ_NO";
        public static string SQLSTATE = "SQLSTATE";
    }

    /// <summary>
    /// This class has three members and no SQLSTATE. REF_NO is shared with several other classes,
    /// and MODSCREEN with SDETFields.
    /// </summary>
    public static class SIDESELFields
    {
        public static string REF_NO = "REF_NO";
        public static string MODSCREEN = "MODSCREEN";
        public static string SIDE_REF = "SIDE_REF";
    }

    /// <summary>
    /// This class has three members, no SQLSTATE, and shares REF_NO and SEQ_NO with other classes.
    /// </summary>
    public static class MODDETFields
    {
        public static string MSET_ID = "MSET_ID";
        public static string REF_NO = "REF_NO";
        public static string SEQ_NO = "SEQ_NO";
    }

    /// <summary>
    /// TAX_NO and TAX_AMT here do not end in a digit, so they differ from TAX_NO1 and TAX_AMT1 in
    /// MENUFields.
    /// </summary>
    public static class TAXFields
    {
        public static string BILL_NO = "BILL_NO";
        public static string TAX_NO = "TAX_NO";
        public static string TAX_AMT = "TAX_AMT";
        public static string SQLSTATE = "SQLSTATE";
    }

    /// <summary>
    /// PAY_TYPE, RECEIVED, ACCOUNT_NO, CASH_BACK and SURCHARGE equal their SLSFields namesakes, and
    /// EXCH_RATE equals CONFIGFields.EXCH_RATE.
    /// </summary>
    public static class PMTFields
    {
        public static string BILL_NO = "BILL_NO";
        public static string PAY_TYPE = "PAY_TYPE";
        public static string RECEIVED = "RECEIVED";
        public static string ACCOUNT_NO = "ACCOUNT_NO";
        public static string BASE_AMT = "BASE_AMT";
        public static string TIP_AMT = "TIP_AMT";
        public static string CASH_BACK = "CASH_BACK";
        public static string DISC_RATE = "DISC_RATE";
        public static string CRED_CARD = "CRED_CARD";
        public static string CRED_EXP = "CRED_EXP";
        public static string CRED_AUTH = "CRED_AUTH";
        public static string CRED_NAME = "CRED_NAME";
        public static string ROOM_NO = "ROOM_NO";
        public static string CRED_TOKEN = "CRED_TOKEN";
        public static string EXCH_RATE = "EXCH_RATE";
        public static string CURR_AMT = "CURR_AMT";
        public static string LAST4 = "LAST4";
        public static string AUTH_DATE = "AUTH_DATE";
        public static string AUTH_TIME = "AUTH_TIME";
        public static string EMVINV_NO = "EMVINV_NO";
        public static string SQLSTATE = "SQLSTATE";
        public static string SURCHARGE = "SURCHARGE";
    }

    /// <summary>
    /// DISC_TYPE and DISC_AMT are shared with DISCOUNTFields, COU_REC with SDETFields, and TAXABLE
    /// with SLSFields.
    /// </summary>
    public static class DSCFields
    {
        public static string BILL_NO = "BILL_NO";
        public static string COU_REC = "COU_REC";
        public static string DISC_TYPE = "DISC_TYPE";
        public static string DISC_NO = "DISC_NO";
        public static string DISC_AMT = "DISC_AMT";
        public static string PCT_AMT = "PCT_AMT";
        public static string COU_PRT = "COU_PRT";
        public static string TAXABLE = "TAXABLE";
        public static string FDAWARD = "FDAWARD";
        public static string PSWD_EMP = "PSWD_EMP";
        public static string DSC_CODE = "DSC_CODE";
        public static string SQLSTATE = "SQLSTATE";
    }

    /// <summary>
    /// All members here start with COU_ except SQLSTATE, SCHED_MODE and LI_TYPE. LI_TYPE is spelled
    /// the same in CUSTOMERFields.
    /// </summary>
    public static class COUPONSFields
    {
        public static string COU_REF = "COU_REF";
        public static string COU_CODE = "COU_CODE";
        public static string COU_NAME = "COU_NAME";
        public static string COU_HELP = "COU_HELP";
        public static string COU_ACTIVE = "COU_ACTIVE";
        public static string COU_LIMIT = "COU_LIMIT";
        public static string COU_SELECT = "COU_SELECT";
        public static string COU_ACTION = "COU_ACTION";
        public static string COU_AMT = "COU_AMT";
        public static string COU_PROMPT = "COU_PROMPT";
        public static string COU_ACTQTY = "COU_ACTQTY";
        public static string COU_MSG = "COU_MSG";
        public static string COU_DOW = "COU_DOW";
        public static string COU_THRESH = "COU_THRESH";
        public static string COU_THRTYP = "COU_THRTYP";
        public static string COU_GTLIST = "COU_GTLIST";
        public static string COU_SDATE = "COU_SDATE";
        public static string COU_EDATE = "COU_EDATE";
        public static string COU_STIME = "COU_STIME";
        public static string COU_ETIME = "COU_ETIME";
        public static string COU_SEC = "COU_SEC";
        public static string COU_SECOVR = "COU_SECOVR";
        public static string COU_REVCEN = "COU_REVCEN";
        public static string COU_SHOW = "COU_SHOW";
        public static string COU_APPLY = "COU_APPLY";
        public static string COU_ITMREF = "COU_ITMREF";
        public static string COU_COMBIN = "COU_COMBIN";
        public static string COU_MAXVAL = "COU_MAXVAL";
        public static string COU_ROUND = "COU_ROUND";
        public static string COU_AUTO = "COU_AUTO";
        public static string COU_UPDTAX = "COU_UPDTAX";
        public static string COU_THRNUM = "COU_THRNUM";
        public static string SQLSTATE = "SQLSTATE";
        public static string SCHED_MODE = "SCHED_MODE";
        public static string COU_SESS = "COU_SESS";
        public static string COU_REASON = "COU_REASON";
        public static string COU_ACCT = "COU_ACCT";
        public static string LI_TYPE = "LI_TYPE";
    }

    /// <summary>
    /// DISC_NO, DISC_TYPE and DISC_AMT are shared with DSCFields. PAGE_TYPE is shared with
    /// PAGESFields and PAGETYPEFields.
    /// </summary>
    public static class DISCOUNTFields
    {
        public static string DISC_NO = "DISC_NO";
        public static string DISC_NAME = "DISC_NAME";
        public static string DISC_PCT = "DISC_PCT";
        public static string DISC_PASS = "DISC_PASS";
        public static string DISC_FIXED = "DISC_FIXED";
        public static string DISC_FLAGS = "DISC_FLAGS";
        public static string DISC_ACCT = "DISC_ACCT";
        public static string DISC_TYPE = "DISC_TYPE";
        public static string DISC_AMT = "DISC_AMT";
        public static string PAGE_TYPE = "PAGE_TYPE";
        public static string SQLSTATE = "SQLSTATE";
    }

    /// <summary>
    /// CUST_ID equals SLSFields.CUST_ID, and LI_TYPE equals COUPONSFields.LI_TYPE.
    /// </summary>
    public static class CUSTOMERFields
    {
        public static string CUST_ID = "CUST_ID";
        public static string LAST_NAME = "LAST_NAME";
        public static string DOB = "DOB";
        public static string DATE_LAST = "DATE_LAST";
        public static string TOT_PURCH = "TOT_PURCH";
        public static string ORD_COUNT = "ORD_COUNT";
        public static string COMPANY = "COMPANY";
        public static string CTYPE_NO = "CTYPE_NO";
        public static string EMAIL = "EMAIL";
        public static string FAXNO = "FAXNO";
        public static string CUST_NOTE = "CUST_NOTE";
        public static string PURCH_MEMO = "PURCH_MEMO";
        public static string CUST_MEMO = "CUST_MEMO";
        public static string LI_TYPE = "LI_TYPE";
        public static string SQLSTATE = "SQLSTATE";
    }

    /// <summary>
    /// REF_NO and DESCRIPT are both also members of MENUFields.
    /// </summary>
    public static class PLEVELSFields
    {
        public static string REF_NO = "REF_NO";
        public static string DESCRIPT = "DESCRIPT";
        public static string SQLSTATE = "SQLSTATE";
    }

    /// <summary>
    /// Many members here share their spelling with PAGESFields, SDETFields or PAGETYPEFields, and
    /// equal spellings across those classes are equal strings.
    /// </summary>
    public static class MENUFields
    {
        public static string REF_NO = "REF_NO";
        public static string DESCRIPT = "DESCRIPT";
        /// <summary>
        /// The first PREP_AREA has no digit, while the later ones run from 2 to 4. Building
        /// "PREP_AREA" + 1 therefore gives "PREP_AREA1", which is not a member; the unsuffixed name
        /// has to be used for the first one.
        /// </summary>
        public static string PREP_AREA = "PREP_AREA";
        public static string PREP_AREA2 = "PREP_AREA2";
        public static string PREP_AREA3 = "PREP_AREA3";
        public static string PREP_AREA4 = "PREP_AREA4";
        public static string COST = "COST";
        public static string QTY_COUNT = "QTY_COUNT";
        /// <summary>
        /// PRICE1 to PRICE14 are fourteen members whose digit follows directly without an
        /// underscore. "PRICE" + 14 gives "PRICE14", which exists, while "PRICE" + 15 matches
        /// nothing here.
        /// </summary>
        public static string PRICE1 = "PRICE1";
        public static string PRICE2 = "PRICE2";
        public static string PRICE3 = "PRICE3";
        public static string PRICE4 = "PRICE4";
        public static string PRICE5 = "PRICE5";
        public static string PRICE6 = "PRICE6";
        public static string PRICE7 = "PRICE7";
        public static string PRICE8 = "PRICE8";
        public static string PRICE9 = "PRICE9";
        public static string PRICE10 = "PRICE10";
        public static string PRICE11 = "PRICE11";
        public static string PRICE12 = "PRICE12";
        public static string PRICE13 = "PRICE13";
        public static string PRICE14 = "PRICE14";
        public static string OPEN_FLAG = "OPEN_FLAG";
        public static string DISCOUNTF = "DISCOUNTF";
        public static string TAX_FLAG = "TAX_FLAG";
        public static string NEXT_GRP = "NEXT_GRP";
        public static string ITEM_COLOR = "ITEM_COLOR";
        public static string POP_UPS = "POP_UPS";
        public static string POP_MIN = "POP_MIN";
        public static string POP_FREE = "POP_FREE";
        public static string POP_ADJ = "POP_ADJ";
        public static string POP_ENAB = "POP_ENAB";
        public static string QTY_MODE = "QTY_MODE";
        public static string PAGE_NUM = "PAGE_NUM";
        public static string NEXT_GRPF = "NEXT_GRPF";
        public static string BMP_FILE = "BMP_FILE";
        public static string BITMAPONLY = "BITMAPONLY";
        public static string ALIAS_REF = "ALIAS_REF";
        public static string PREP_DESC = "PREP_DESC";
        public static string SEC_LEVEL = "SEC_LEVEL";
        public static string INACTIVE = "INACTIVE";
        public static string CONTAINER = "CONTAINER";
        public static string PRT_UPRICE = "PRT_UPRICE";
        public static string UNITS_DESC = "UNITS_DESC";
        public static string BAR_CODE = "BAR_CODE";
        public static string FOLLOWITEM = "FOLLOWITEM";
        public static string TAX_COUNT = "TAX_COUNT";
        public static string ESC_MODE = "ESC_MODE";
        /// <summary>
        /// TAX_NO1 with TAX_AMT1 and TAX_NO2 with TAX_AMT2 form two numbered pairs. There is no
        /// third pair, so "TAX_NO" + 3 has no matching member.
        /// </summary>
        public static string TAX_NO1 = "TAX_NO1";
        public static string TAX_AMT1 = "TAX_AMT1";
        public static string TAX_NO2 = "TAX_NO2";
        public static string TAX_AMT2 = "TAX_AMT2";
        public static string AWA_NO = "AWA_NO";
        public static string AWA_POINTS = "AWA_POINTS";
        public static string QTY_DEC = "QTY_DEC";
        public static string HH_ABBREV = "HH_ABBREV";
        public static string FFACTOR = "FFACTOR";
        public static string LOCKABRV = "LOCKABRV";
        public static string COURSE_NO = "COURSE_NO";
        public static string CUST_COUNT = "CUST_COUNT";
        /// <summary>
        /// SPECINST has no underscore, unlike SPEC_INST in SDETFields and WEBMENUFields, so ordinal
        /// comparison treats them as unrelated names.
        /// </summary>
        public static string SPECINST = "SPECINST";
        public static string USE_ADJ = "USE_ADJ";
        public static string ASKUPSIZE = "ASKUPSIZE";
        public static string PRINTNRED = "PRINTNRED";
        public static string STEERITEM = "STEERITEM";
        public static string PRICEMULT = "PRICEMULT";
        public static string INVMULT = "INVMULT";
        public static string WEB_ITEM = "WEB_ITEM";
        public static string POST_OLR = "POST_OLR";
        public static string CAT_NO = "CAT_NO";
        public static string SEATPROMPT = "SEATPROMPT";
        public static string HASH_STAT = "HASH_STAT";
        public static string SQLSTATE = "SQLSTATE";
        public static string GRP_SCHED = "GRP_SCHED";
        public static string PREP_TIME = "PREP_TIME";
        public static string EAT_TIME = "EAT_TIME";
        public static string TIME_MULT = "TIME_MULT";
        public static string HIDE_KIOSK = "HIDE_KIOSK";
        public static string HIDE_IWO = "HIDE_IWO";
        public static string MOD_TYPE = "MOD_TYPE";
        public static string BTN_DESC = "BTN_DESC";
        public static string ITEM_FUNC = "ITEM_FUNC";
        public static string ROWSPAN = "ROWSPAN";
        public static string COLSPAN = "COLSPAN";
    }

    /// <summary>
    /// REF_NO, SPEC_INST and OOALIAS are shared with other classes. IMAGE and IMAGE_FN are two
    /// separate names.
    /// </summary>
    public static class WEBMENUFields
    {
        public static string REF_NO = "REF_NO";
        public static string LONG_DESC = "LONG_DESC";
        public static string IMAGE = "IMAGE";
        public static string IMAGE_FN = "IMAGE_FN";
        public static string SPEC_INST = "SPEC_INST";
        public static string SQLSTATE = "SQLSTATE";
        public static string OOALIAS = "OOALIAS";
    }

    /// <summary>
    /// Every member except SQLSTATE begins with BTAB_. BTAB_CC, BTAB_CARD and BTAB_CCAUT are
    /// distinct strings even though they start alike.
    /// </summary>
    public static class BARTABFields
    {
        public static string BTAB_STAT = "BTAB_STAT";
        public static string BTAB_STN = "BTAB_STN";
        public static string BTAB_EMP = "BTAB_EMP";
        public static string BTAB_NAME = "BTAB_NAME";
        public static string BTAB_SREC = "BTAB_SREC";
        public static string BTAB_PRT = "BTAB_PRT";
        public static string BTAB_PHONE = "BTAB_PHONE";
        public static string BTAB_CARD = "BTAB_CARD";
        public static string BTAB_CCAUT = "BTAB_CCAUT";
        public static string BTAB_RC = "BTAB_RC";
        public static string BTAB_CC = "BTAB_CC";
        public static string SQLSTATE = "SQLSTATE";
    }

    /// <summary>
    /// Most timestamps here come as a _DATE and _TIME pair: START, SEND, PRINT, ASSIG, SETTL, RETN
    /// and DSEND. LAST_TIME has no date partner in this class.
    /// </summary>
    public static class DELIVERYFields
    {
        public static string EMP_NO = "EMP_NO";
        public static string BILL_NO = "BILL_NO";
        public static string PHONE = "PHONE";
        public static string SLS_REC = "SLS_REC";
        public static string CUST_NAME = "CUST_NAME";
        public static string STAT_DESC = "STAT_DESC";
        public static string TOTAL = "TOTAL";
        public static string CUST_ADDR = "CUST_ADDR";
        public static string MAP_CODE = "MAP_CODE";
        public static string DSEND_DATE = "DSEND_DATE";
        public static string DSEND_TIME = "DSEND_TIME";
        public static string ACCT_NAME = "ACCT_NAME";
        public static string START_DATE = "START_DATE";
        public static string START_TIME = "START_TIME";
        public static string SEND_DATE = "SEND_DATE";
        public static string SEND_TIME = "SEND_TIME";
        public static string PRINT_DATE = "PRINT_DATE";
        public static string PRINT_TIME = "PRINT_TIME";
        public static string ASSIG_DATE = "ASSIG_DATE";
        public static string ASSIG_TIME = "ASSIG_TIME";
        public static string SETTL_DATE = "SETTL_DATE";
        public static string SETTL_TIME = "SETTL_TIME";
        public static string LAST_TIME = "LAST_TIME";
        public static string TAGGED = "TAGGED";
        public static string DLV_FLAG = "DLV_FLAG";
        /// <summary>
        /// EMP_NO0 is a distinct string from EMP_NO above; the trailing zero is part of the
        /// literal.
        /// </summary>
        public static string EMP_NO0 = "EMP_NO0";
        public static string RETN_DATE = "RETN_DATE";
        public static string RETN_TIME = "RETN_TIME";
        public static string SQLSTATE = "SQLSTATE";
    }
}
