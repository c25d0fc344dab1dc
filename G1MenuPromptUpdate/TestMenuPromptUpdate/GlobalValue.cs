/*
 * Holds process-wide state in static properties: the decoded codeplugs Cpp and TmpCpp, the arrays
 * GlobalStruct derives from Cpp, port, login and voice settings, and the alert tables. The derived
 * arrays are null until GlobalStruct's Set steps assign them, and each of those steps swaps in a
 * whole new array. Frequency, IF_Freq, VCO_Step, Ref_Osc, Local_Mulit and PLL_IC are instance
 * properties, so each GlobalValue object keeps its own values.
 */
namespace TestMenuPromptUpdate
{
    public class GlobalValue
    {
        public static string gErrorMessage = string.Empty;

        static int intminfreq;
    public static int intMinFreq
    {
        get { return intminfreq; }
        set { intminfreq = value; }
    }

    static int intmaxfreq;
    public static int intMaxFreq
    {
        get { return intmaxfreq; }
        set { intmaxfreq = value; }
    }

    static int loginlevel;
    public static int LoginLevel
    {
        get { return loginlevel; }
        set { loginlevel = value; }
    }

    /// <summary>
    /// Cpp is the active decoded codeplug. Every Set step in GlobalStruct reads it, so it must be
    /// assigned before any of them runs.
    /// </summary>
    static _Codeplug cpp;
    public static _Codeplug Cpp
    {
        get { return cpp; }
        set { cpp = value; }
    }

    /// <summary>
    /// TmpCpp is filled by GetTempCodeplugData, and no arrays are derived from it.
    /// </summary>
    static _Codeplug tmpcpp;
    public static _Codeplug TmpCpp
    {
        get { return tmpcpp; }
        set { tmpcpp = value; }
    }

    static string languagesetting;
    public static string LanguageSetting
    {
        get { return languagesetting; }
        set { languagesetting = value; }
    }

    static int waittime;
    public static int WaitTime
    {
        get { return waittime; }
        set { waittime = value; }
    }

    static int voicedatalen;
    public static int VoiceDataLen
    {
        get { return voicedatalen; }
        set { voicedatalen = value; }
    }

    static string voicepath;
    public static string VoicePath
    {
        get { return voicepath; }
        set { voicepath = value; }
    }

    /// <summary>
    /// Holds 32 entries with 0 at index 0; the rest rise from 440 to 3322.
    /// </summary>
    public static int[] AlertFreq = new int[] { 0, 440, 494, 523, 554, 587, 622, 659, 698, 740, 784, 831, 880, 932, 988, 1047, 1109, 1175, 1245, 1319, 1397, 1481, 1568, 1661, 1760, 1973, 2094, 2349, 2489, 2798, 3136, 3322 };

    /// <summary>
    /// These are instance fields, unlike the static fields around them, so values set here belong
    /// to one GlobalValue object.
    /// </summary>
    float freq;
    public float Frequency
    {
        get { return freq; }
        set { this.freq = value; }
    }

    float if_freq;
    public float IF_Freq
    {
        get { return if_freq; }
        set { this.if_freq = value; }
    }

    float vco_step;
    public float VCO_Step
    {
        get { return vco_step; }
        set { this.vco_step = value; }
    }

    float ref_osc;
    public float Ref_Osc
    {
        get { return ref_osc; }
        set { this.ref_osc = value; }
    }

    int local_mulit;
    public int Local_Mulit
    {
        get { return local_mulit; }
        set { this.local_mulit = value; }
    }

    string pll_ic;
    public string PLL_IC
    {
        get { return pll_ic; }
        set { this.pll_ic = value; }
    }

    /// <summary>
    /// ChanelCheck and ChanelAlias are parallel 64-entry arrays indexed by group * 8 + channel. A
    /// check of 0 always pairs with an empty alias.
    /// </summary>
    static int[] chanelcheck;
    public static int[] ChanelCheck
    {
        get { return chanelcheck; }
        set { chanelcheck = value; }
    }

    static string[] chanelalias;
    public static string[] ChanelAlias
    {
        get { return chanelalias; }
        set { chanelalias = value; }
    }

    /// <summary>
    /// Each of the three menu-scan arrays has 8 entries, with " " for slots not in use.
    /// </summary>
    static string[] menuscanchanelinfo;
    public static string[] MenuScanChanelInfo
    {
        get { return menuscanchanelinfo; }
        set { menuscanchanelinfo = value; }
    }

    static string[] menuscanchanel;
    public static string[] MenuScanChanel
    {
        get { return menuscanchanel; }
        set { menuscanchanel = value; }
    }

    static string[] menuscanband;
    public static string[] MenuScanBand
    {
        get { return menuscanband; }
        set { menuscanband = value; }
    }

    /// <summary>
    /// Each array has 16 entries. For a list in use, ScanListIndex is filled, and so is exactly one
    /// of ScanListChanel or ScanListMenu.
    /// </summary>
    static string[] scanlistindex;
    public static string[] ScanListIndex
    {
        get { return scanlistindex; }
        set { scanlistindex = value; }
    }

    static string[] scanlistchanel;
    public static string[] ScanListChanel
    {
        get { return scanlistchanel; }
        set { scanlistchanel = value; }
    }

    static string[] scanlistmenu;
    public static string[] ScanListMenu
    {
        get { return scanlistmenu; }
        set { scanlistmenu = value; }
    }

    /// <summary>
    /// Holds 97 prompts taken from table entries 8 to 104; Profile holds entries 0 to 7.
    /// </summary>
    static string[] sourceprompt;
    public static string[] SourcePrompt
    {
        get { return sourceprompt; }
        set { sourceprompt = value; }
    }

    static string[] profile;
    public static string[] Profile
    {
        get { return profile; }
        set { profile = value; }
    }

    /// <summary>
    /// Labels for 8 two-tone, 8 five-tone and 4 MSK tables, left empty for tables of another kind.
    /// </summary>
    static string[] twotoneitem;
    public static string[] TwoToneItem
    {
        get { return twotoneitem; }
        set { twotoneitem = value; }
    }

    static string[] fivetoneitem;
    public static string[] FiveToneItem
    {
        get { return fivetoneitem; }
        set { fivetoneitem = value; }
    }

    static string[] mskitem;
    public static string[] MSKItem
    {
        get { return mskitem; }
        set { mskitem = value; }
    }

    static bool gsmmodule;
    public static bool GsmModule
    {
        get { return gsmmodule; }
        set { gsmmodule = value; }
    }

    /// <summary>
    /// Set from the first profile status byte.
    /// </summary>
    static byte enableprofile;
    public static byte EnableProfile
    {
        get { return enableprofile; }
        set { enableprofile = value; }
    }

    /// <summary>
    /// Holds 24 MDC status texts; MDCCanMsg has 24 entries, GSMCanStatus 24 and GSMCanMsg 40.
    /// </summary>
    static string[] mdccanstatus;
    public static string[] MDCCanStatus
    {
        get { return mdccanstatus; }
        set { mdccanstatus = value; }
    }

    static string[] mdccanmsg;
    public static string[] MDCCanMsg
    {
        get { return mdccanmsg; }
        set { mdccanmsg = value; }
    }

    static string[] gsmcanstatus;
    public static string[] GSMCanStatus
    {
        get { return gsmcanstatus; }
        set { gsmcanstatus = value; }
    }

    static string[] gsmcanmsg;
    public static string[] GSMCanMsg
    {
        get { return gsmcanmsg; }
        set { gsmcanmsg = value; }
    }

    static string[] contactbook;
    public static string[] ContactBook
    {
        get { return contactbook; }
        set { contactbook = value; }
    }

    static string comport;
    public static string ComPort
    {
        get { return comport; }
        set { comport = value; }
    }

    static string baudrate;
    public static string BaudRate
    {
        get { return baudrate; }
        set { baudrate = value; }
    }

    /// <summary>
    /// Holds 7 values, each a reply phone-number field shifted right by 4.
    /// </summary>
    static int[] gsmack;
    public static int[] GSMACK
    {
        get { return gsmack; }
        set { gsmack = value; }
    }

    /// <summary>
    /// PLLFreq, BPF, ANT, SQNarrow and SQWide are parallel 20-entry tables with a shared index.
    /// PLLFreq joins four bytes per entry little-endian.
    /// </summary>
    static long[] pllfreq;
    public static long[] PLLFreq
    {
        get { return pllfreq; }
        set { pllfreq = value; }
    }

    static int[] bpf;
    public static int[] BPF
    {
        get { return bpf; }
        set { bpf = value; }
    }

    static int[] ant;
    public static int[] ANT
    {
        get { return ant; }
        set { ant = value; }
    }

    static int[] sqnarrow;
    public static int[] SQNarrow
    {
        get { return sqnarrow; }
        set { sqnarrow = value; }
    }

    static int[] sqwide;
    public static int[] SQWide
    {
        get { return sqwide; }
        set { sqwide = value; }
    }

    /// <summary>
    /// Holds 13 rows of 16 bytes. Rows 0-3 start out equal to StandAlertPattem, SetAlertPattem
    /// fills rows 4-11, and row 12 stays zero. The two tables are separate arrays, so writing into
    /// AlertPattem's rows leaves StandAlertPattem unchanged.
    /// </summary>
    public static byte[][] AlertPattem = new byte[13][]
    {
        new byte[16] { 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x00, 0x00 },
        new byte[16] { 0x1F, 0x1F, 0x00, 0x00, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 },
        new byte[16] { 0x1F, 0x1F, 0x00, 0x00, 0x1F, 0x1F, 0x00, 0x00, 0x1F, 0x1F, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 },
        new byte[16] { 0x1F, 0x1F, 0x00, 0x00, 0x1F, 0x1F, 0x00, 0x00, 0x1F, 0x1F, 0x00, 0x00, 0x1F, 0x1F, 0x00, 0x00 },
        new byte[16],
        new byte[16],
        new byte[16],
        new byte[16],
        new byte[16],
        new byte[16],
        new byte[16],
        new byte[16],
        new byte[16]
    };

    public static byte[][] StandAlertPattem = new byte[4][]
    {
        new byte[16] { 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x00, 0x00 },
        new byte[16] { 0x1F, 0x1F, 0x00, 0x00, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 },
        new byte[16] { 0x1F, 0x1F, 0x00, 0x00, 0x1F, 0x1F, 0x00, 0x00, 0x1F, 0x1F, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 },
        new byte[16] { 0x1F, 0x1F, 0x00, 0x00, 0x1F, 0x1F, 0x00, 0x00, 0x1F, 0x1F, 0x00, 0x00, 0x1F, 0x1F, 0x00, 0x00 }
    };

    /// <summary>
    /// Holds 8 two-tone rows of 16; FiveToneID has 8 rows and MSKToneID 4. Entry s is 1 when that
    /// table's entry s is in use and 0 otherwise.
    /// </summary>
    static int[][] twotoneid;
    public static int[][] TwoToneID
    {
        get { return twotoneid; }
        set { twotoneid = value; }
    }

    static int[][] fivetoneid;
    public static int[][] FiveToneID
    {
        get { return fivetoneid; }
        set { fivetoneid = value; }
    }

    static int[][] msktoneid;
    public static int[][] MSKToneID
    {
        get { return msktoneid; }
        set { msktoneid = value; }
    }
    }
}
