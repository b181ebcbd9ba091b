/*
 * Loads the game's display and input settings once at startup and exposes them to the rest of the
 * program through static getters. Awake reads a binary settings file from the user's
 * application-data folder into a byte array. setting_file_set then copies single bytes from fixed
 * offsets into static fields, and each field falls back to the same value setting_file_default
 * writes when no file exists. Keyboard bytes become KeyCodes through getKeyList's id table, while
 * joystick bytes stay raw integers. setWindowOrFullSize then applies window mode and resolution.
 * Because the fields are static and shared, the getters only return loaded values after some
 * instance's Awake has run.
 */
using System;
using UnityEngine;
using System.IO;

public class SettingManager : MonoBehaviour {

    /// <summary>
    /// Set to true after a settings file was found and parsed, and to false when defaults were
    /// written instead.
    /// </summary>
    private bool not_setting_file;
    /// <summary>
    /// Resolution choice from byte 0 of the file. setWindowOrFullSize maps 0 to 3 onto four 16:9
    /// sizes and treats any other value as 1280x720. Defaults to 2.
    /// </summary>
    private static int size_set;
    /// <summary>
    /// Window mode from byte 2: 0 means windowed and 1 means fullscreen. For any other value
    /// setWindowOrFullSize changes nothing. Defaults to 0.
    /// </summary>
    private static int full_win;

    /// <summary>
    /// First player's keyboard bindings, filled through getKeyList from file bytes 13 to 20 and 24
    /// to 28. A byte that is not a known id yields KeyCode.None. Until Awake runs they hold
    /// KeyCode.None, the enum's zero value.
    /// </summary>
    private static KeyCode key1p_LT;
    private static KeyCode key1p_RT;
    private static KeyCode key1p_LB;
    private static KeyCode key1p_RB;
    private static KeyCode key1p_X;
    private static KeyCode key1p_A;
    private static KeyCode key1p_B;
    private static KeyCode key1p_Y;
    private static KeyCode key1p_Menu;
    private static KeyCode key1p_Up;
    private static KeyCode key1p_Right;
    private static KeyCode key1p_Down;
    private static KeyCode key1p_Left;

    /// <summary>
    /// Second player's keyboard bindings, read the same way from bytes 37 to 44 and 48 to 52. The
    /// defaults are Home, PageUp, End and PageDown for the triggers and bumpers, I, O, K and L for
    /// the face buttons, KeypadEnter for menu and keypad 8, 6, 2, 4 for the directions.
    /// </summary>
    private static KeyCode key2p_LT;
    private static KeyCode key2p_RT;
    private static KeyCode key2p_LB;
    private static KeyCode key2p_RB;
    private static KeyCode key2p_X;
    private static KeyCode key2p_A;
    private static KeyCode key2p_B;
    private static KeyCode key2p_Y;
    private static KeyCode key2p_Menu;
    private static KeyCode key2p_Up;
    private static KeyCode key2p_Right;
    private static KeyCode key2p_Down;
    private static KeyCode key2p_Left;

    /// <summary>
    /// Raw bytes 64 and 80 of the file, returned unchanged by joy_set1 and joy_set2. They are 0
    /// when the file is missing or too short.
    /// </summary>
    private static int joy_con1p;
    private static int joy_con2p;

    /// <summary>
    /// First player's joystick button numbers, one byte each, read from offsets 672 to 704 four
    /// bytes apart. A byte can only hold 0 to 255, so the value -1 arises only when the offset is
    /// absent and means "not set". getJoyKey and getJoyKeyPs replace -1 with their own fallback
    /// numbers.
    /// </summary>
    private static int joy1p_A;
    private static int joy1p_B;
    private static int joy1p_X;
    private static int joy1p_Y;
    private static int joy1p_LB;
    private static int joy1p_RB;
    private static int joy1p_LT;
    private static int joy1p_RT;
    private static int joy1p_Menu;

    /// <summary>
    /// Second player's joystick button numbers, read from offsets 1324 to 1356 with the same
    /// four-byte stride. Absent entries are -1.
    /// </summary>
    private static int joy2p_A;
    private static int joy2p_B;
    private static int joy2p_X;
    private static int joy2p_Y;
    private static int joy2p_LB;
    private static int joy2p_RB;
    private static int joy2p_LT;
    private static int joy2p_RT;
    private static int joy2p_Menu;

    /// <summary>
    /// Loads first and applies the screen settings second. The order matters because
    /// setWindowOrFullSize reads size_set and full_win, which only setSettingSet fills. Each
    /// instance's Awake reloads the file and overwrites the shared static fields.
    /// </summary>
    void Awake()
    {
        this.not_setting_file = false;
        this.setSettingSet();
        this.setWindowOrFullSize();
    }

    /// <summary>
    /// Reads the whole settings file into memory when it exists and hands it to setting_file_set;
    /// otherwise setting_file_default resets every field. A file that exists but is shorter than
    /// expected is still parsed, and missing offsets fall back one by one.
    /// </summary>
    private void setSettingSet() {

        string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        // The file lives in a fixed subfolder of the roaming application-data folder returned by
        // Environment.GetFolderPath.
        string path = folder + "/zero gunner 2-/setting.bin";

        if(System.IO.File.Exists(path)) {
            System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            byte[] buf = new byte[(int)(fs.Length)];
            fs.Read(buf, 0, (int)(fs.Length));
            fs.Close();
            fs.Dispose();

            // Parsing runs after the stream is closed, so the file is not held open while fields
            // are filled.
            this.setting_file_set(buf);
            this.not_setting_file = true;
            return;
        }

        this.setting_file_default();
        this.not_setting_file = false;
    }

    /// <summary>
    /// Lookup table for keyboard ids 0 to 88, indexed by the id itself: entry n is the KeyCode for
    /// id n, and ids with no key hold KeyCode.None. For example, id 45 gives KeyCode.X and id 57
    /// gives KeyCode.Space. It is an instance field, which is why getKeyList and the parsers that
    /// call it are instance methods.
    /// </summary>
    KeyCode[] key_list = new KeyCode[]{

            KeyCode.None,               //0

            KeyCode.Escape,            //1

            KeyCode.Alpha1,            //2
            KeyCode.Alpha2,            //3
            KeyCode.Alpha3,            //4
            KeyCode.Alpha4,            //5
            KeyCode.Alpha5,            //6

            KeyCode.Alpha6,            //7

            KeyCode.Alpha7,            //8
            KeyCode.Alpha8,            //9
            KeyCode.Alpha9,            //10
            KeyCode.Alpha0,            //11

            KeyCode.None,           //12
            KeyCode.None,              //13
            KeyCode.None,             //14

            KeyCode.Tab,            //15

            KeyCode.Q,          //16
            KeyCode.W,          //17
            KeyCode.E,          //18
            KeyCode.R,          //19
            KeyCode.T,          //20

            KeyCode.Y,          //21
            KeyCode.U,          //22
            KeyCode.I,          //23
            KeyCode.O,          //24
            KeyCode.P,          //25

            KeyCode.LeftBracket,    //26

            KeyCode.RightBracket,   //27

            KeyCode.Return,             //28

            KeyCode.LeftControl,            //29

            KeyCode.A,          //30

            KeyCode.S,          //31
            KeyCode.D,          //32
            KeyCode.F,          //33
            KeyCode.G,          //34
            KeyCode.H,            //35
            KeyCode.J,            //36
            KeyCode.K,            //37
            KeyCode.L,            //38

            KeyCode.Semicolon,          //39

            KeyCode.None,              //40

            KeyCode.None,           //41
            KeyCode.LeftShift,       //42
            KeyCode.Backslash,              //43

            KeyCode.Z,          //44
            KeyCode.X,          //45
            KeyCode.C,          //46
            KeyCode.V,          //47
            KeyCode.B,          //48

            KeyCode.N,          //49
            KeyCode.M,          //50
            KeyCode.Comma,              //51
            KeyCode.Period,              //52

            KeyCode.Slash,              //53

            KeyCode.RightShift,  //54
            KeyCode.KeypadMultiply,          //55
            KeyCode.LeftAlt,            //56

            KeyCode.Space,              //57

            KeyCode.None,            //58

            KeyCode.F1,         //59
            KeyCode.F2,         //60
            KeyCode.F3,         //61
            KeyCode.F4,         //62
            KeyCode.F5,         //63
            KeyCode.F6,         //64
            KeyCode.F7,         //65
            KeyCode.F8,         //66
            KeyCode.F9,         //67
            KeyCode.F10,        //68

            KeyCode.None,           //69
            KeyCode.None,           //70

            KeyCode.Keypad7,       //71
            KeyCode.Keypad8,        //72
            KeyCode.Keypad9,       //73

            KeyCode.KeypadMinus,    //74

            KeyCode.Keypad4,      //75
            KeyCode.Keypad5,   //76
            KeyCode.Keypad6,     //77

            KeyCode.KeypadPlus,     //78

            KeyCode.Keypad1,        //79
            KeyCode.Keypad2,      //80
            KeyCode.Keypad3,   //81
            KeyCode.Keypad0,     //82

            KeyCode.None,           //83
            KeyCode.None,           //84
            KeyCode.None,           //85
            KeyCode.None,           //86

            KeyCode.F11,        //87

            KeyCode.F12,        //88

    };

    /// <summary>
    /// Turns a stored keyboard id into a KeyCode. Ids 0 to 88 index key_list directly, and a fixed
    /// set of larger ids from 145 to 211 map to single keys through the checks below. Anything
    /// else, including negative ids, gives KeyCode.None. For example, id 200 returns UpArrow and id
    /// 90 returns None.
    /// </summary>
    KeyCode getKeyList(int id) {

        // The upper bound 89 equals key_list's length, so the array index stays in range.
        if (id >= 0 && 89 > id)
        {
            return key_list[id];
        }

        // These ids lie above the table and are matched one at a time; for example, 156 gives
        // KeypadEnter and 203 gives LeftArrow.
        if (id == 145)
        {
            return KeyCode.At;
        }

        if (id == 146)
        {
            return KeyCode.Colon;
        }

        if (id == 148)
        {
            return KeyCode.RightAlt;
        }

        if (id == 156)
        {
            return KeyCode.KeypadEnter;
        }

        if (id == 157)
        {
            return KeyCode.RightControl;
        }

        if (id == 181)
        {
            return KeyCode.KeypadDivide;
        }

        if (id == 199)
        {
            return KeyCode.Home;
        }

        if (id == 200)
        {
            return KeyCode.UpArrow;
        }

        if (id == 201)
        {
            return KeyCode.PageUp;
        }

        if (id == 203)
        {
            return KeyCode.LeftArrow;
        }

        if (id == 205)
        {
            return KeyCode.RightArrow;
        }

        if (id == 207)
        {
            return KeyCode.End;
        }

        if (id == 208)
        {
            return KeyCode.DownArrow;
        }

        if (id == 209)
        {
            return KeyCode.PageDown;
        }

        if (id == 210)
        {
            return KeyCode.Insert;
        }

        if (id == 211)
        {
            return KeyCode.Delete;
        }
    
        // Ids that fall in the gaps end here, such as 89 to 144, 147 or 202.
        return KeyCode.None;
    }

    /// <summary>
    /// Copies settings out of the raw file bytes. Every field is read from one fixed offset and
    /// guarded by an offset-less-than-length check, so a truncated file cannot index past the
    /// array. Each absent field takes exactly the value setting_file_default assigns. Bytes widen
    /// to int in the range 0 to 255.
    /// </summary>
    private void setting_file_set(byte[] buf) {

        // An empty file still counts as a loaded file, and every field below then takes its
        // default.
        if (buf.Length == 0)
        {
            SettingManager.size_set = 2;
        }
        else {
            // The byte is taken as is. Values above 3 still produce a window, because
            // setWindowOrFullSize maps them to 1280x720.
            SettingManager.size_set = (int)buf[0];
        }

        // Byte 1 is not read; full_win comes from byte 2.
        if (2 < buf.Length)
        {
            SettingManager.full_win = (int)buf[2];
        }
        else
        {
            SettingManager.full_win = 0;
        }

        // Bytes 64 and 80 are stored without any range check.
        if (64 < buf.Length)
        {
            SettingManager.joy_con1p = (int)buf[64];
        }
        else
        {
            SettingManager.joy_con1p = 0;
        }

        if (80 < buf.Length)
        {
            SettingManager.joy_con2p = (int)buf[80];
        }
        else
        {
            SettingManager.joy_con2p = 0;
        }

        // Keyboard entries go through getKeyList. For example, a stored byte of 31 becomes
        // KeyCode.S, while a byte of 100 becomes KeyCode.None.
        if (13 < buf.Length)
        {
            SettingManager.key1p_LT = getKeyList((int)buf[13]);
        }
        else {
            // The fallback ids match setting_file_default: 16 and 17 give Q and W for the
            // triggers, and 2 and 3 give Alpha1 and Alpha2 for the bumpers.
            SettingManager.key1p_LT = getKeyList(16);
        }

        if (14 < buf.Length)
        {
            SettingManager.key1p_RT = getKeyList((int)buf[14]);
        }
        else
        {
            SettingManager.key1p_RT = getKeyList(17);
        }


        if (15 < buf.Length)
        {
            SettingManager.key1p_LB = getKeyList((int)buf[15]);
        }
        else
        {
            SettingManager.key1p_LB = getKeyList(2);
        }


        if (16 < buf.Length)
        {
            SettingManager.key1p_RB = getKeyList((int)buf[16]);
        }
        else
        {
            SettingManager.key1p_RB = getKeyList(3);
        }


        if (17 < buf.Length)
        {
            SettingManager.key1p_X = getKeyList((int)buf[17]);
        }
        else
        {
            // Player one's default face keys are S, X, Z and A (ids 31, 45, 44, 30) for X, A, B
            // and Y, and the menu default is id 28, Return.
            SettingManager.key1p_X = getKeyList(31);
        }


        if (18 < buf.Length)
        {
            SettingManager.key1p_A = getKeyList((int)buf[18]);
        }
        else
        {
            SettingManager.key1p_A = getKeyList(45);
        }


        if (19 < buf.Length)
        {
            SettingManager.key1p_B = getKeyList((int)buf[19]);
        }
        else
        {
            SettingManager.key1p_B = getKeyList(44);
        }

        if (20 < buf.Length)
        {
            SettingManager.key1p_Y = getKeyList((int)buf[20]);
        }
        else
        {
            SettingManager.key1p_Y = getKeyList(30);
        }

        // Bytes 21 to 23, between the Y entry and the menu entry, are not read.
        if (24 < buf.Length)
        {
            SettingManager.key1p_Menu = getKeyList((int)buf[24]);
        }
        else
        {
            SettingManager.key1p_Menu = getKeyList(28);
        }

        // The direction defaults use ids above 88: 200, 205, 208 and 203 resolve to the four arrow
        // keys in getKeyList.
        if (25 < buf.Length)
        {
            SettingManager.key1p_Up = getKeyList((int)buf[25]);
        }
        else
        {
            SettingManager.key1p_Up = getKeyList(200);
        }

        if (26 < buf.Length)
        {
            SettingManager.key1p_Right = getKeyList((int)buf[26]);
        }
        else
        {
            SettingManager.key1p_Right = getKeyList(205);
        }

        if (27 < buf.Length)
        {
            SettingManager.key1p_Down = getKeyList((int)buf[27]);
        }
        else
        {
            SettingManager.key1p_Down = getKeyList(208);
        }

        if (28 < buf.Length)
        {
            SettingManager.key1p_Left = getKeyList((int)buf[28]);
        }
        else
        {
            SettingManager.key1p_Left = getKeyList(203);
        }

        // Player two's block starts 24 bytes after player one's (13 becomes 37) and keeps the same
        // layout, including the unread gap at 45 to 47.
        if (37 < buf.Length)
        {
            SettingManager.key2p_LT = getKeyList((int)buf[37]);
        }
        else
        {
            SettingManager.key2p_LT = getKeyList(199);
        }

        if (38 < buf.Length)
        {
            SettingManager.key2p_RT = getKeyList((int)buf[38]);
        }
        else
        {
            SettingManager.key2p_RT = getKeyList(201);
        }

        if (39 < buf.Length)
        {
            SettingManager.key2p_LB = getKeyList((int)buf[39]);
        }
        else
        {
            SettingManager.key2p_LB = getKeyList(207);
        }

        if (40 < buf.Length)
        {
            SettingManager.key2p_RB = getKeyList((int)buf[40]);
        }
        else
        {
            SettingManager.key2p_RB = getKeyList(209);
        }

        if (41 < buf.Length)
        {
            SettingManager.key2p_X = getKeyList((int)buf[41]);
        }
        else
        {
            SettingManager.key2p_X = getKeyList(24);
        }

        if (42 < buf.Length)
        {
            SettingManager.key2p_A = getKeyList((int)buf[42]);
        }
        else
        {
            SettingManager.key2p_A = getKeyList(38);
        }

        if (43 < buf.Length)
        {
            SettingManager.key2p_B = getKeyList((int)buf[43]);
        }
        else
        {
            SettingManager.key2p_B = getKeyList(37);
        }

        if (44 < buf.Length)
        {
            SettingManager.key2p_Y = getKeyList((int)buf[44]);
        }
        else
        {
            SettingManager.key2p_Y = getKeyList(23);
        }

        // The default id 156 resolves to KeypadEnter through the explicit checks in getKeyList.
        if (48 < buf.Length)
        {
            SettingManager.key2p_Menu = getKeyList((int)buf[48]);
        }
        else
        {
            SettingManager.key2p_Menu = getKeyList(156);
        }

        if (49 < buf.Length)
        {
            SettingManager.key2p_Up = getKeyList((int)buf[49]);
        }
        else
        {
            SettingManager.key2p_Up = getKeyList(72);
        }

        if (50 < buf.Length)
        {
            SettingManager.key2p_Right = getKeyList((int)buf[50]);
        }
        else
        {
            SettingManager.key2p_Right = getKeyList(77);
        }

        if (51 < buf.Length)
        {
            SettingManager.key2p_Down = getKeyList((int)buf[51]);
        }
        else
        {
            SettingManager.key2p_Down = getKeyList(80);
        }

        if (52 < buf.Length)
        {
            SettingManager.key2p_Left = getKeyList((int)buf[52]);
        }
        else
        {
            SettingManager.key2p_Left = getKeyList(75);
        }





        // The guard 674 - 2 equals 672, the same offset that is read. The next eight entries
        // follow the same pattern in steps of four: 676, 680, and so on up to 704.
        if (674 - 2 < buf.Length)
        {
            SettingManager.joy1p_A = (int)buf[672];
        }
        else
        {
            // -1 means no button was stored; the joystick getters swap it for a fixed fallback.
            SettingManager.joy1p_A = -1;
        }

        if (678 - 2 < buf.Length)
        {
            SettingManager.joy1p_B = (int)buf[676];
        }
        else
        {
            SettingManager.joy1p_B = -1;
        }

        if (682 - 2 < buf.Length)
        {
            SettingManager.joy1p_X = (int)buf[680];
        }
        else
        {
            SettingManager.joy1p_X = -1;
        }

        if (686 - 2 < buf.Length)
        {
            SettingManager.joy1p_Y = (int)buf[684];
        }
        else
        {
            SettingManager.joy1p_Y = -1;
        }

        if (690 - 2 < buf.Length)
        {
            SettingManager.joy1p_LB = (int)buf[688];
        }
        else
        {
            SettingManager.joy1p_LB = -1;
        }

        if (694 - 2 < buf.Length)
        {
            SettingManager.joy1p_RB = (int)buf[692];
        }
        else
        {
            SettingManager.joy1p_RB = -1;
        }

        if (698 - 2 < buf.Length)
        {
            SettingManager.joy1p_LT = (int)buf[696];
        }
        else
        {
            SettingManager.joy1p_LT = -1;
        }

        if (702 - 2 < buf.Length)
        {
            SettingManager.joy1p_RT = (int)buf[700];
        }
        else
        {
            SettingManager.joy1p_RT = -1;
        }

        if (706 - 2 < buf.Length)
        {
            SettingManager.joy1p_Menu = (int)buf[704];
        }
        else
        {
            SettingManager.joy1p_Menu = -1;
        }

        //position 1324


        if (1324 < buf.Length)
        {
            // Player two's joystick block starts 652 bytes after player one's (672 becomes 1324),
            // again one byte every four. The file must be longer than 1356 bytes for all nine
            // entries to be present.
            SettingManager.joy2p_A = (int)buf[1324];
        }
        else
        {
            SettingManager.joy2p_A = -1;
        }

        if (1328 < buf.Length)
        {
            SettingManager.joy2p_B = (int)buf[1328];
        }
        else
        {
            SettingManager.joy2p_B = -1;
        }

        if (1332 < buf.Length)
        {
            SettingManager.joy2p_X = (int)buf[1332];
        }
        else
        {
            SettingManager.joy2p_X = -1;
        }

        if (1336 < buf.Length)
        {
            SettingManager.joy2p_Y = (int)buf[1336];
        }
        else
        {
            SettingManager.joy2p_Y = -1;
        }

        if (1340 < buf.Length)
        {
            SettingManager.joy2p_LB = (int)buf[1340];
        }
        else
        {
            SettingManager.joy2p_LB = -1;
        }

        if (1344 < buf.Length)
        {
            SettingManager.joy2p_RB = (int)buf[1344];
        }
        else
        {
            SettingManager.joy2p_RB = -1;
        }

        if (1348 < buf.Length)
        {
            SettingManager.joy2p_LT = (int)buf[1348];
        }
        else
        {
            SettingManager.joy2p_LT = -1;
        }

        if (1352 < buf.Length)
        {
            SettingManager.joy2p_RT = (int)buf[1352];
        }
        else
        {
            SettingManager.joy2p_RT = -1;
        }

        if (1356 < buf.Length)
        {
            SettingManager.joy2p_Menu = (int)buf[1356];
        }
        else
        {
            SettingManager.joy2p_Menu = -1;
        }


    }

    /// <summary>
    /// Writes the values used when there is no settings file: 1280x720 windowed, the keyboard
    /// layout given as getKeyList ids, both joystick selectors at 0, and every joystick button at
    /// -1 so the getters use their built-in numbers.
    /// </summary>
    private void setting_file_default() {

        SettingManager.size_set = 2;
        SettingManager.full_win = 0;

        SettingManager.key1p_LT = getKeyList(16);
        SettingManager.key1p_RT = getKeyList(17);
        SettingManager.key1p_LB = getKeyList(2);
        SettingManager.key1p_RB = getKeyList(3);
        SettingManager.key1p_X = getKeyList(31);
        SettingManager.key1p_A = getKeyList(45);
        SettingManager.key1p_B = getKeyList(44);
        SettingManager.key1p_Y = getKeyList(30);
        SettingManager.key1p_Menu = getKeyList(28);
        SettingManager.key1p_Up = getKeyList(200);
        SettingManager.key1p_Right = getKeyList(205);
        SettingManager.key1p_Down = getKeyList(208);
        SettingManager.key1p_Left = getKeyList(203);

        SettingManager.key2p_LT = getKeyList(199);
        SettingManager.key2p_RT = getKeyList(201);
        SettingManager.key2p_LB = getKeyList(207);
        SettingManager.key2p_RB = getKeyList(209);
        SettingManager.key2p_X = getKeyList(24);
        SettingManager.key2p_A = getKeyList(38);
        SettingManager.key2p_B = getKeyList(37);
        SettingManager.key2p_Y = getKeyList(23);
        SettingManager.key2p_Menu = getKeyList(156);
        SettingManager.key2p_Up = getKeyList(72);
        SettingManager.key2p_Right = getKeyList(77);
        SettingManager.key2p_Down = getKeyList(80);
        SettingManager.key2p_Left = getKeyList(75);

        SettingManager.joy_con1p = 0;
        SettingManager.joy_con2p = 0;

        SettingManager.joy1p_A = -1;
        SettingManager.joy1p_B = -1;
        SettingManager.joy1p_X = -1;
        SettingManager.joy1p_Y = -1;
        SettingManager.joy1p_LB = -1;
        SettingManager.joy1p_RB = -1;
        SettingManager.joy1p_LT = -1;
        SettingManager.joy1p_RT = -1;
        SettingManager.joy1p_Menu = -1;

        SettingManager.joy2p_A = -1;
        SettingManager.joy2p_B = -1;
        SettingManager.joy2p_X = -1;
        SettingManager.joy2p_Y = -1;
        SettingManager.joy2p_LB = -1;
        SettingManager.joy2p_RB = -1;
        SettingManager.joy2p_LT = -1;
        SettingManager.joy2p_RT = -1;
        SettingManager.joy2p_Menu = -1;
    }

    /// <summary>
    /// Applies full_win and size_set to the screen. For example, size_set 3 with full_win 1 gives
    /// 1920x1080 fullscreen, and size_set 7 with full_win 0 gives 1280x720 windowed. When full_win
    /// is neither 0 nor 1, neither branch runs and the current mode and size are left as they are.
    /// </summary>
    private void setWindowOrFullSize() {

        if (SettingManager.full_win == 0)
        {
            // The fullscreen flag is set first, and SetResolution's fullscreen argument agrees
            // with it, so both calls ask for the same mode.
            Screen.fullScreen = false;
            switch (SettingManager.size_set)
            {
                case 0:
                    Screen.SetResolution(640, 360, false);
                    break;

                case 1:
                    Screen.SetResolution(960, 540, false);
                    break;

                case 2:
                    Screen.SetResolution(1280, 720, false);
                    break;

                case 3:
                    Screen.SetResolution(1920, 1080, false);
                    break;

                // Any size_set outside 0 to 3 uses the same size as the default choice 2.
                default:
                    Screen.SetResolution(1280, 720, false);
                    break;

            }
        }
        else if (full_win == 1) {


            Screen.fullScreen = true;
            // The fullscreen branch uses the same size table as the windowed one, differing only
            // in the fullscreen flag.
            switch (SettingManager.size_set)
            {
                case 0:
                    Screen.SetResolution(640, 360, true);
                    break;

                case 1:
                    Screen.SetResolution(960, 540, true);
                    break;

                case 2:
                    Screen.SetResolution(1280, 720, true);
                    break;

                case 3:
                    Screen.SetResolution(1920, 1080, true);
                    break;

                default:
                    Screen.SetResolution(1280, 720, true);
                    break;
            }
        }
    }


    /// <summary>
    /// Returns byte 64 of the file unchanged, or 0 when it was absent or no file existed.
    /// </summary>
    public static int joy_set1() {
        return SettingManager.joy_con1p;
    }

    /// <summary>
    /// Returns byte 80 of the file unchanged, or 0 when absent.
    /// </summary>
    public static int joy_set2()
    {
        return SettingManager.joy_con2p;
    }

    /// <summary>
    /// Returns the joystick button number for a logical button of player pl, which is 0 or 1. A
    /// stored number is used only when it lies in 0 to 19. Otherwise, including the -1 default and
    /// stored bytes of 20 and up, a fixed fallback is returned; for example, CANCEL gives 1 and
    /// START gives 7. Before any Awake has run the fields hold 0, which passes the range check, so
    /// every mapped button returns 0.
    /// </summary>
    public static int getJoyKey(int pl, InputEx.Btn key_button) {

        if (pl == 0)
        {
            switch (key_button)
            {
                // MENU_OK, OK and RD all read the A entry, RR shares the B entry with CANCEL, RL
                // uses Y and RU uses X.
                case InputEx.Btn.MENU_OK:

                    if (SettingManager.joy1p_A >= 0 && 20 > SettingManager.joy1p_A) {
                        
                        return SettingManager.joy1p_A;
                    }
                    return 0;

                case InputEx.Btn.OK:
                    if (SettingManager.joy1p_A >= 0 && 20 > SettingManager.joy1p_A)
                    {
                      
                        return SettingManager.joy1p_A;
                    }
                    return 0;

                case InputEx.Btn.CANCEL:
                    if (SettingManager.joy1p_B >= 0 && 20 > SettingManager.joy1p_B)
                    {
                        
                        return SettingManager.joy1p_B;
                    }
                    return 1;

                case InputEx.Btn.START:
                    if (SettingManager.joy1p_Menu >= 0 && 20 > SettingManager.joy1p_Menu)
                    {
                      
                        return SettingManager.joy1p_Menu;
                    }
                    return 7;

                case InputEx.Btn.LB:
                    if (SettingManager.joy1p_LB >= 0 && 20 > SettingManager.joy1p_LB)
                    {
                       
                        return SettingManager.joy1p_LB;
                    }
                    return 4;

                case InputEx.Btn.RB:
                    if (SettingManager.joy1p_RB >= 0 && 20 > SettingManager.joy1p_RB)
                    {
                        return SettingManager.joy1p_RB;
                     
                    }
                    return 5;

                // The trigger fallbacks here are 10 and 11, whereas getJoyKeyPs uses 6 and 7.
                case InputEx.Btn.LT:
                    if (SettingManager.joy1p_LT >= 0 && 20 > SettingManager.joy1p_LT)
                    {
                       
                        return SettingManager.joy1p_LT;
                    }
                    return 10;

                case InputEx.Btn.RT:
                    if (SettingManager.joy1p_RT >= 0 && 20 > SettingManager.joy1p_RT)
                    {
                       
                        return SettingManager.joy1p_RT;
                    }
                    return 11;

                case InputEx.Btn.RL:

                    if (SettingManager.joy1p_Y >= 0 && 20 > SettingManager.joy1p_Y)
                    {
                       
                        return SettingManager.joy1p_Y;
                    }
                    return 3;
                case InputEx.Btn.RR:

                    if (SettingManager.joy1p_B >= 0 && 20 > SettingManager.joy1p_B)
                    {
                       
                        return SettingManager.joy1p_B;
                    }
                    return 1;

                case InputEx.Btn.RU:

                    if (SettingManager.joy1p_X >= 0 && 20 > SettingManager.joy1p_X)
                    {
                       
                        return SettingManager.joy1p_X;
                    }
                    return 2;
                case InputEx.Btn.RD:

                    if (SettingManager.joy1p_A >= 0 && 20 > SettingManager.joy1p_A)
                    {
                       
                        return SettingManager.joy1p_A;
                    }
                    return 0;






                default:

                    break;
            }
        }
        else if (pl == 1) {


            // Player two mirrors player one case for case, using the joy2p fields and the same
            // fallbacks.
            switch (key_button)
            {
                case InputEx.Btn.MENU_OK:

                    if (SettingManager.joy2p_A >= 0 && 20 > SettingManager.joy2p_A)
                    {
                       
                        return SettingManager.joy2p_A;
                    }
                    return 0;

                case InputEx.Btn.OK:
                    if (SettingManager.joy2p_A >= 0 && 20 > SettingManager.joy2p_A)
                    {
                        
                        return SettingManager.joy2p_A;
                    }
                    return 0;

                case InputEx.Btn.CANCEL:
                    if (SettingManager.joy2p_B >= 0 && 20 > SettingManager.joy2p_B)
                    {
                       
                        return SettingManager.joy2p_B;
                    }
                    return 1;

                case InputEx.Btn.START:
                    if (SettingManager.joy2p_Menu >= 0 && 20 > SettingManager.joy2p_Menu)
                    {
                       
                        return SettingManager.joy2p_Menu;
                    }
                    return 7;

                case InputEx.Btn.LB:
                    if (SettingManager.joy2p_LB >= 0 && 20 > SettingManager.joy2p_LB)
                    {
                        return SettingManager.joy2p_LB;
                       
                    }
                    return 4;

                case InputEx.Btn.RB:
                    if (SettingManager.joy2p_RB >= 0 && 20 > SettingManager.joy2p_RB)
                    {
                       
                        return SettingManager.joy2p_RB;
                    }
                    return 5;

                case InputEx.Btn.LT:
                    if (SettingManager.joy2p_LT >= 0 && 20 > SettingManager.joy2p_LT)
                    {
                      
                        return SettingManager.joy2p_LT;
                    }
                    return 10;

                case InputEx.Btn.RT:
                    if (SettingManager.joy2p_RT >= 0 && 20 > SettingManager.joy2p_RT)
                    {
                        
                        return SettingManager.joy2p_RT;
                    }
                    return 11;

                case InputEx.Btn.RL:

                    if (SettingManager.joy2p_Y >= 0 && 20 > SettingManager.joy2p_Y)
                    {
                       
                        return SettingManager.joy2p_Y;
                    }
                    return 3;
                case InputEx.Btn.RR:

                    if (SettingManager.joy2p_B >= 0 && 20 > SettingManager.joy2p_B)
                    {
                       
                        return SettingManager.joy2p_B;
                    }
                    return 1;

                case InputEx.Btn.RU:

                    if (SettingManager.joy2p_X >= 0 && 20 > SettingManager.joy2p_X)
                    {
                      
                        return SettingManager.joy2p_X;
                    }
                    return 2;
                case InputEx.Btn.RD:

                    if (SettingManager.joy2p_A >= 0 && 20 > SettingManager.joy2p_A)
                    {
                      
                        return SettingManager.joy2p_A;
                    }
                    return 0;




                default:

                    break;
            }
        }

        // Reached for a button with no case, such as the directions, or for a pl other than 0 and
        // 1.
        return 0;
    }

    /// <summary>
    /// Same lookup as getJoyKey over the same stored numbers and the same 0 to 19 check; only the
    /// fallbacks differ. OK, MENU_OK and RD fall back to 1, CANCEL and RR to 2, RL to 3, RU to 0,
    /// LB and RB to 4 and 5, LT and RT to 6 and 7, and START to 9. A valid stored setting gives the
    /// same result from both methods.
    /// </summary>
    public static int getJoyKeyPs(int pl, InputEx.Btn key_button)
    {

        if (pl == 0)
        {
            switch (key_button)
            {
                case InputEx.Btn.MENU_OK:

                    if (SettingManager.joy1p_A >= 0 && 20 > SettingManager.joy1p_A)
                    {
                        return SettingManager.joy1p_A;
                    }
                    return 1;

                case InputEx.Btn.OK:
                    if (SettingManager.joy1p_A >= 0 && 20 > SettingManager.joy1p_A)
                    {
                        return SettingManager.joy1p_A;
                    }
                    return 1;

                case InputEx.Btn.CANCEL:
                    if (SettingManager.joy1p_B >= 0 && 20 > SettingManager.joy1p_B)
                    {
                        return SettingManager.joy1p_B;
                    }
                    return 2;

                case InputEx.Btn.START:
                    if (SettingManager.joy1p_Menu >= 0 && 20 > SettingManager.joy1p_Menu)
                    {
                        return SettingManager.joy1p_Menu;
                    }
                    return 9;

                case InputEx.Btn.LB:
                    if (SettingManager.joy1p_LB >= 0 && 20 > SettingManager.joy1p_LB)
                    {
                        return SettingManager.joy1p_LB;
                    }
                    return 4;

                case InputEx.Btn.RB:
                    if (SettingManager.joy1p_RB >= 0 && 20 > SettingManager.joy1p_RB)
                    {
                        return SettingManager.joy1p_RB;
              
                    }
                    return 5;

                case InputEx.Btn.LT:
                    if (SettingManager.joy1p_LT >= 0 && 20 > SettingManager.joy1p_LT)
                    {
                        return SettingManager.joy1p_LT;
                    }
                    return 6;

                case InputEx.Btn.RT:
                    if (SettingManager.joy1p_RT >= 0 && 20 > SettingManager.joy1p_RT)
                    {
                        return SettingManager.joy1p_RT;
                    }
                    return 7;

                case InputEx.Btn.RL:

                    if (SettingManager.joy1p_Y >= 0 && 20 > SettingManager.joy1p_Y)
                    {
                        return SettingManager.joy1p_Y;
                    }
                    return 3;
                case InputEx.Btn.RR:

                    if (SettingManager.joy1p_B >= 0 && 20 > SettingManager.joy1p_B)
                    {
                        return SettingManager.joy1p_B;
                    }
                    return 2;

                case InputEx.Btn.RU:

                    if (SettingManager.joy1p_X >= 0 && 20 > SettingManager.joy1p_X)
                    {
                        return SettingManager.joy1p_X;
                    }
                    return 0;
                case InputEx.Btn.RD:

                    if (SettingManager.joy1p_A >= 0 && 20 > SettingManager.joy1p_A)
                    {
                        return SettingManager.joy1p_A;
                    }
                    return 1;






                default:

                    break;
            }
        }
        else if (pl == 1)
        {


            // Player two repeats the same fallbacks using the joy2p fields.
            switch (key_button)
            {
                case InputEx.Btn.MENU_OK:

                    if (SettingManager.joy2p_A >= 0 && 20 > SettingManager.joy2p_A)
                    {
                        return SettingManager.joy2p_A;
                    }
                    return 1;

                case InputEx.Btn.OK:
                    if (SettingManager.joy2p_A >= 0 && 20 > SettingManager.joy2p_A)
                    {
                        return SettingManager.joy2p_A;
                    }
                    return 1;

                case InputEx.Btn.CANCEL:
                    if (SettingManager.joy2p_B >= 0 && 20 > SettingManager.joy2p_B)
                    {
                        return SettingManager.joy2p_B;
                    }
                    return 2;

                case InputEx.Btn.START:
                    if (SettingManager.joy2p_Menu >= 0 && 20 > SettingManager.joy2p_Menu)
                    {
                        return SettingManager.joy2p_Menu;
                    }
                    return 9;

                case InputEx.Btn.LB:
                    if (SettingManager.joy2p_LB >= 0 && 20 > SettingManager.joy2p_LB)
                    {
                        return SettingManager.joy2p_LB;
                    }
                    return 4;

                case InputEx.Btn.RB:
                    if (SettingManager.joy2p_RB >= 0 && 20 > SettingManager.joy2p_RB)
                    {
                        return SettingManager.joy2p_RB;
                    }
                    return 5;

                case InputEx.Btn.LT:
                    if (SettingManager.joy2p_LT >= 0 && 20 > SettingManager.joy2p_LT)
                    {
                        return SettingManager.joy2p_LT;
                    }
                    return 6;

                case InputEx.Btn.RT:
                    if (SettingManager.joy2p_RT >= 0 && 20 > SettingManager.joy2p_RT)
                    {
                        return SettingManager.joy2p_RT;
                    }
                    return 7;

                case InputEx.Btn.RL:

                    if (SettingManager.joy2p_Y >= 0 && 20 > SettingManager.joy2p_Y)
                    {
                        return SettingManager.joy2p_Y;
                    }
                    return 3;
                case InputEx.Btn.RR:

                    if (SettingManager.joy2p_B >= 0 && 20 > SettingManager.joy2p_B)
                    {
                        return SettingManager.joy2p_B;
                    }
                    return 2;

                case InputEx.Btn.RU:

                    if (SettingManager.joy2p_X >= 0 && 20 > SettingManager.joy2p_X)
                    {
                        return SettingManager.joy2p_X;
                    }
                    return 0;
                case InputEx.Btn.RD:

                    if (SettingManager.joy2p_A >= 0 && 20 > SettingManager.joy2p_A)
                    {
                        return SettingManager.joy2p_A;
                    }
                    return 1;




                default:

                    break;
            }
        }

        // Unlisted buttons and any pl other than 0 or 1 return 0, the same as getJoyKey.
        return 0;
    }

    /// <summary>
    /// Returns the KeyCode bound to a logical button for player pl. Unlike the joystick getters
    /// there is no fallback here: the stored value is returned as is, which may be KeyCode.None
    /// when the file held an unknown id.
    /// </summary>
    public static KeyCode getKeyCode(int pl, InputEx.Btn key_button) {

        if (pl == 0)
        {
            switch (key_button)
            {
                case InputEx.Btn.LEFT:
                    return SettingManager.key1p_Left;

                case InputEx.Btn.RIGHT:
                    return SettingManager.key1p_Right;

                case InputEx.Btn.UP:
                    return SettingManager.key1p_Up;

                case InputEx.Btn.DOWN:
                    return SettingManager.key1p_Down;

                // MENU_OK, OK and RD share the A key, CANCEL and RR share B, RL is Y and RU is X.
                case InputEx.Btn.MENU_OK:
                    return SettingManager.key1p_A;

                case InputEx.Btn.OK:
                    return SettingManager.key1p_A;

                case InputEx.Btn.CANCEL:
                    return SettingManager.key1p_B;

                case InputEx.Btn.START:
                    return SettingManager.key1p_Menu;

                case InputEx.Btn.LB:
                    return SettingManager.key1p_LB;

                case InputEx.Btn.RB:
                    return SettingManager.key1p_RB;

                case InputEx.Btn.LT:
                    return SettingManager.key1p_LT;

                case InputEx.Btn.RT:
                    return SettingManager.key1p_RT;

                case InputEx.Btn.RL:
                    return SettingManager.key1p_Y;
                case InputEx.Btn.RR:
                    return SettingManager.key1p_B;

                case InputEx.Btn.RU:
                    return SettingManager.key1p_X;
                case InputEx.Btn.RD:
                    return SettingManager.key1p_A;






                default:

                    break;
            }
        }
        else if (pl == 1) {


            // Player two's cases match player one's but read the key2p fields.
            switch (key_button)
            {
                case InputEx.Btn.LEFT:
                    return SettingManager.key2p_Left;

                case InputEx.Btn.RIGHT:
                    return SettingManager.key2p_Right;

                case InputEx.Btn.UP:
                    return SettingManager.key2p_Up;

                case InputEx.Btn.DOWN:
                    return SettingManager.key2p_Down;

                case InputEx.Btn.MENU_OK:
                    return SettingManager.key2p_A;

                case InputEx.Btn.OK:
                    return SettingManager.key2p_A;

                case InputEx.Btn.CANCEL:
                    return SettingManager.key2p_B;

                case InputEx.Btn.START:
                    return SettingManager.key2p_Menu;

                case InputEx.Btn.LB:
                    return SettingManager.key2p_LB;

                case InputEx.Btn.RB:
                    return SettingManager.key2p_RB;

                case InputEx.Btn.LT:
                    return SettingManager.key2p_LT;

                case InputEx.Btn.RT:
                    return SettingManager.key2p_RT;

                case InputEx.Btn.RL:
                    return SettingManager.key2p_Y;
                case InputEx.Btn.RR:
                    return SettingManager.key2p_B;

                case InputEx.Btn.RU:
                    return SettingManager.key2p_X;
                case InputEx.Btn.RD:
                    return SettingManager.key2p_A;





                default:
                    break;
            }
        }

        // Unlisted buttons, such as those in the default case, and any pl other than 0 or 1 give
        // KeyCode.None.
        return KeyCode.None;
    }










}
