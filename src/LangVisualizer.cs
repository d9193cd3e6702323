/*
 * Serves every user-visible string in one of two languages, Russian or English, chosen once when
 * the type is first used. Each text is a two-element array ordered Russian then English, and each
 * public property returns the element at the shared index `language`. The static constructor sets
 * that index from the `lang` entry in config.xml. If that file is missing or unreadable, the index
 * falls back to 0 (Russian). No member writes the index after start-up, so the language stays
 * fixed for the whole run.
 */
using System;
using System.Collections.Generic;

namespace Oblador.MViewer
{
    /// <summary>
    /// Callers reach texts only through read-only static properties; no member here switches
    /// language at run time.
    /// </summary>
    static class LangVisualizer
    {
        /// <summary>
        /// Index into every text array: 0 selects Russian, 1 selects English. Field initializers
        /// run before the static constructor body, so this is 0 until config.xml has been read.
        /// </summary>
        static int language = 0;
        /// <summary>
        /// Public list of language names for a selector; its order matches the index stored in
        /// `language`, so entry 0 is Russian and entry 1 is English. The field is public and
        /// writable, so anything outside can reorder or replace the entries.
        /// </summary>
        public static string[] cbLanguageItems = new string[] {"Русский", "English"};
        /// <summary>
        /// Each array below must keep exactly two entries in the order Russian, English. A
        /// one-element array still works while `language` is 0 but throws IndexOutOfRangeException
        /// as soon as English is selected.
        /// </summary>
        static string[] _Disable = new string[] { "Отключена", "Disable" };
        static string[] _Digit       = new string[] { "Цифры", "Digits" };
        static string[] _Graph       = new string[] { "Цифры и график", "Digits and graph" };
        static string[] _OnlyT       = new string[] { "Только температура", "Only temperature" };
        static string[] _cbUpItem33 = new string[] { "3,3В", "3,3V" };
        static string[] _cbUpItem5 = new string[] { "5В", "5V" };
        static string[] _cbEnergyModeNormal = new string[] { "Нормальный", "Normal" };
        static string[] _cbEnergyModeLow = new string[] { "Пониженное потребление", "Low" };
        static string[] _groupBox1      = new string[] {"Параметры передачи","Initializing port"};
        static string[] _label1         = new string[] {"Список сетевых идентификаторов" ,"List slave id"};
        static string[] _label2         = new string[] {"Пример: 2-5, 7, 8-10", "Example:  2-5, 7, 8-10"};
        static string[] _label3         = new string[] {"Порт","Port"};
        static string[] _label4         = new string[] {"Четность","Parity"};
        static string[] _label5         = new string[] {"Скорость","BaudRate"};
        static string[] _label6         = new string[] {"Режим","Mode"};
        static string[] _label7         = new string[] { "Напряжение питания", "Supply voltage" };
        static string[] _label8 = new string[] { "Индикация температуры", "Temperature indication" };
        static string[] _label9 = new string[] { "Энергорежим", "EnergyMode" };
        static string[] _rbAuto         = new string[] { "Автоматический поиск" , "Automatic search"};
        static string[] _rbManual       = new string[] {"Указать вручную", "Set manual"};
        static string[] _btPoll         = new string[] {"Поиск","Search"};
        /// <summary>
        /// Both title variants end with a bare "v", so any text appended to them follows the letter
        /// directly without a space.
        /// </summary>
        static string[] _title          = new string[] {"Modbus Поиск датчиков в сети v", "Modbus Search sensor in a network v"};
        static string[] _id             = new string[] {"Идентификатор", "Slave id"};
        static string[] _Serial         = new string[] {"Номер ТП","Serial number"};
        static string[] _btOK           = new string[] {"OK","OK"};
        static string[] _btExit         = new string[] {"Выход","Exit"};
        static string[] _btCancel       = new string[] { "Отмена", "Cancel" };
        /// <summary>
        /// Two spellings of each unit: the ones with a leading space (`__S`, `__mS`) fit directly
        /// after a number, and the bare ones (`_S`, `_mS`) are for separate labels.
        /// </summary>
        static string[] __S             = new string[] { " с", " s" };
        static string[] _S              = new string[] { "с", "s" };
        static string[] __mS            = new string[] { " мс", " ms" };
        static string[] _mS             = new string[] { "мс", "ms" };
        static string[] _time           = new string[] { "Время","Time" };
        static string[] _pressure       = new string[] { "Давление","Pressure" };
        static string[] _temperature    = new string[] { "Температура", "Temperature" };
        static string[] _lbRefSensor    = new string[] { "Эталонный датчик", "Reference sensor" };
        static string[] _FSChange        = new string[] {"Шрифт","Font size"};
        static string[] _puMPa          = new string[] {"МПа","MPa"};
        static string[] _puPa           = new string[] {"Па","Pa"};
        static string[] _puBar          = new string[] {"бар", "Bar" };
        static string[] _pukPa          = new string[] {"кПа","kPa"};
        static string[] _puKgf_cm2      = new string[] {"кгс/см²","kg/cm²"};
        static string[] _pumMmHg        = new string[] {"мм.рт.ст", "mmHg"};
        static string[] _messageNotFuncZero       = new string[] {"Не задана функция установки нуля", "Do not set the zero function" };
        static string[] _messageIn5V              = new string[] {"Вы включаете напряжение питания 5В","You switch on supply voltage: 5V" };
        static string[] _messageWarning           = new string[] {"Внимание","Warning"};
        /// <summary>
        /// Composite format string with two placeholders, {0} and {1}. It must be passed to
        /// string.Format with at least two arguments, or formatting throws FormatException.
        /// </summary>
        static string[] _messageSearching         = new string[] {"Найдено {0} датчиков. Опрос датчика с сетевым идентификатором {1}","Found {0} sensors. Polling sensor with slave id {1}"};
        /// <summary>
        /// Prefix text that ends in a space so that an identifier can be appended directly.
        /// `_messageNoReply` on the next line starts with a space and ends with CRLF, so several
        /// such lines can be joined into one multi-line message.
        /// </summary>
        static string[] _messageSensWithId        = new string[] {"Датчик с сетевым идентификатором ","Sensor with slave id "};
        static string[] _messageNoReply           = new string[] {" не отвечает.\r\n"," doesn't respond.\r\n"};
        static string[] _messagePooling           = new string[] { "Опрос", "Polling" };
        static string[] _messageErrorWithId       = new string[] { "Ошибка датчика с сетевым идентификатором ", "Error of sensor with slave id " };
        static string[] _messagePressSearch       = new string[] { "Нажмите кнопку Поиск чтобы найти подключенные датчики", "Press the button \"Search\" to find the connected sensors" };
        static string[] _messageOutRange          = new string[] { "Значения одного из идентификаторов выходит за допустимые пределы", "value of one of the slave id leaves out of admissible limits" };
        static string[] _messagePoolingSens       = new string[] { "Опрос датчиков", "Polling sensors" };
        static string[] _messageInadmissibleSymbols               = new string[] { "Недопустимые символы", "Inadmissible symbols" };
        static string[] _messageInadmissibleExpression           = new string[] { "Недопустимое выражение", "Inadmissible expression" };
        static string[] _messageError              = new string[] { "Ошибка", "Error" };
        /// <summary>
        /// Format string with one placeholder, {0}, for use with string.Format.
        /// </summary>
        static string[] _Version        = new string[] { "Версия {0}", "Version {0}"};
        static string[] _ManyWindows    = new string[] {"Невозможно упорядочить окна, их слишком много.","It is impossible to arrange the windows, there are too many."};
        /// <summary>
        /// Both entries end with a trailing space, so text appended after them is separated without
        /// extra handling.
        /// </summary>
        static string[] _Oblador15         = new string[] {"ZENVOLIN15 ", "OBLADOR15 "};
        static string[] _FileNotFound   = new string[] { "Файл не найден" , "File not found" };
        static string[] _NotPdf         = new string[] {"Файл не может быть открыт. Возможно не установлена программа для открытия pdf файлов.","The file can not be opened. Maybe not installed the program to open pdf files."};
        static string[] _SensNotFound   = new string[] { "Датчик не найден", "Sensor not found" };
        static string[] _SensNotReply   = new string[] { "Датчик не отвечает. Проверьте подключение датчика.", "The sensor doesn't respond. Check the sensor connection." };
        static string[] _ErrorNumFormat = new string[] {"Неверный формат числа","Invalid number format"};
        static string[] _ScaleTime      = new string[] { "Масштаб по времени", "Scale on time" };
        static string[] _ReadingInterval = new string[] { "Интервал считывания", "Reading interval" };
        static string[] _PRrbDefaults   = new string[] { "Установка заводсикх настроек", "Set up default settings" };
        static string[] _PRrbSetZero    = new string[] { "Компенсация смещения начального выходного сигнала датчика", "Offset Calibration" };
        static string[] _PRlabel1       = new string[] { "Введите установленное давление", "Enter the established pressure" };
        static string[] _SPTitle        = new string[] { "Настройка датчика", "Sensor Settings" };
        static string[] _SPlabel1       = new string[] { "Номер тензопреобразователя", "Serial numder"}; 
        static string[] _SPlabel2       = new string[] { "Порядок цифрового фильтра", "Order digital filter"};
        static string[] _SPlabel3       = new string[] { "Диапазон", "Range" };
        static string[] _SPlabel4       = new string[] { "Версия ПО датчика", "Sensor firmware version" };
        static string[] _SPlabel5       = new string[] { "Единицы измерения", "Measurement units" };
        static string[] _SPlabel6       = new string[] { "Идентификатор ПО датчика", "Sensor firmware CRC" };
        static string[] _SPlabel7       = new string[] { "Контроль диапазона", "Range control" };
        static string[] _SPlabel8       = new string[] { "Количество обнулений датчика", "Number of sensor zeroings" };
        static string[] _SPlabel9       = new string[] { "Аппаратный фильтр", "Hardware Filter" };
        /// <summary>
        /// Option texts for the range-control choice ("disabled"/"enabled") and, below, the
        /// hardware-filter choice. Each group reaches callers through its own property.
        /// </summary>
        static string[] _SPcbRngCheckDis= new string[] { "отключено", "disabled" };
        static string[] _SPcbRngCheckEnb= new string[] { "включено", "enabled" };
        static string[] _SPcbFilterEnabledOff = new string[] { "выкл", "off" };
        static string[] _SPcbFilterEnabled50gz = new string[] { "50Гц", "50Hz" };
        static string[] _SPcbFilterEnabled60gz = new string[] { "60Гц", "60Hz" };
        static string[] _SFTitle        = new string[] { "Настройка отклонения", "Deviation setting" };
        static string[] _SFlabel1       = new string[] { "Введите отклонение", "Enter deviation" };
        static string[] _VtsmiSensorConfig = new string[] { "Настроить датчик", "Sensor Settings" };
        static string[] _VtsmiSetZero   = new string[] { "Компенсация начального выходного сигнала", "Offset Calibration" };
        static string[] _VtsmiExport    = new string[] { "Экспорт данных","Data export" };
        static string[] _VtsmiArrange = new string[] { "Упорядочить окна", "Order windows" };
        static string[] _VtsmiSetIntervalForAll = new string[] { "Установить текущий интервал опроса для всех датчиков", "Set the current polling interval for all sensors" };
        static string[] _VtsmiSetTimeScaleForAll  = new string[] { "Установить текущий масштаб графика для всех датчиков", "Set the current graph scale for all sensors" };
        static string[] _VtsmiHelp      = new string[] { "Справка", "Information" };
        static string[] _VtsmiAbout     = new string[] { "О программе", "About program" };
        static string[] _ExpTitle       = new string[] {"Экспортирование данных","Export Data"};
        static string[] _ExpAllData     = new string[] {"Экспортировать все данные","Export all data"};
        static string[] _ExpInterval    = new string[] {"Интервал не менее","Interval no less"};
        /// <summary>
        /// Same texts as `_mS` but kept as a separate array behind its own property `ExpMsec`, so
        /// changing one does not affect the other.
        /// </summary>
        static string[] _ExpMsec        = new string[] {"мс","ms"};
        static string[] _ExpExportButton = new string[] {"Экспорт","Export"};
        /// <summary>
        /// The English text here says "not changed" while the Russian one says "not selected"; the
        /// two entries need not match word for word.
        /// </summary>
        static string[] _NotChangePort = new string[] {"Не выбран порт","Port not changed"};
        static string[] _NotSupported = new string[] { "Отсутствует", "it isn't supported" }; 
        
        /// <summary>
        /// Язык
        /// </summary>
        public static int Language
        {
            // Read-only view of the selected index (0 or 1). It shows the value set by the static
            // constructor.
            get { return language; }
        }

        /// <summary>
        /// Static constructor: runs once, before the first access to any member, and after all
        /// array initializers above have run. Nothing else here changes `language`, so the result
        /// of this read holds for the whole process.
        /// </summary>
        static LangVisualizer()
        {
            // The XML is parsed with XmlDocument only to find the language setting; the document
            // is not stored after the constructor ends.
            System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
            // Any exception in the block below is swallowed and the language reset to 0. This
            // covers a missing file, malformed XML, or a child node without the expected
            // attributes.
            try
            {
                // A relative path, resolved against the process's current directory and not
                // necessarily the executable's folder.
                xDoc.Load("config.xml");
                // получим корневой элемент
                foreach (System.Xml.XmlNode xnode in xDoc.DocumentElement.ChildNodes)
                {
                    // Every child of the root is inspected. A child with no `name` attribute, or a
                    // non-element child such as a comment whose Attributes is null, throws
                    // NullReferenceException. The catch then sets Russian even if an earlier
                    // `lang` node had already chosen English.
                    if (xnode.Attributes.GetNamedItem("name").Value.Equals("lang"))
                    {
                        // A `lang` node must also carry a `value` attribute; without it the access
                        // throws and the catch applies.
                        String LangPar = System.Convert.ToString(xnode.Attributes.GetNamedItem("value").Value);
                        // Exact, case-sensitive match: "en" gives 1, while "EN", "English" or any
                        // other value gives 0. If several `lang` nodes exist, the last one read
                        // decides, provided no later node throws.
                        if (LangPar.Equals("en")) language = 1; else language = 0;
                    }
                }
            }
            catch{language = 0;}
        }

        /// <summary>
        /// Возвращает значение "Отключена" в текущем языке
        /// </summary>
        public static string Disable
        {
            // All properties below follow one pattern: each returns its array's element at
            // `language`, and each reads the index on every call. They never throw while
            // `language` is 0 or 1 and every array has two entries.
            get { return _Disable[language]; }
        }
        public static string Digit
        {
            // Texts for the temperature-indication modes: digits only, digits with graph, and
            // temperature only. `Disable` above gives the off choice.
            get { return _Digit[language]; }
        }
        public static string Graph
        {
            get { return _Graph[language]; }
        }
        public static string OnlyT
        {
            get { return _OnlyT[language]; }
        }

        public static string NotSupported
        {
            // Returned wherever a feature or value is not available. The English entry is a full
            // phrase, while the Russian one is a single word.
            get { return _NotSupported[language]; }
        }
        public static string NotChangePort
        {
            get { return _NotChangePort[language]; }
        }
        public static string cbUpItem33
        {
            // Supply-voltage choices (3.3 V and 5 V). `messageIn5V` is the matching warning text
            // for the 5 V choice.
            get { return _cbUpItem33[language]; }
        }
        public static string cbUpItem5
        {
            get { return _cbUpItem5[language]; }
        }
        public static string cbEnergyModeNormal
        {
            // Energy-mode choices: normal and reduced consumption.
            get { return _cbEnergyModeNormal[language]; }
        }
        public static string cbEnergyModeLow
        {
            get { return _cbEnergyModeLow[language]; }
        }
        public static string groupBox1
        {
            // Labels for the port and search settings group, each returned by index like every
            // other property here.
            get { return _groupBox1[language]; }
        }
        public static string label1
        {
            get { return _label1[language]; }
        }
        public static string label2
        {
            get { return _label2[language]; }
        }
        public static string label3
        {
            get { return _label3[language]; }
        }
        public static string label4
        {
            get { return _label4[language]; }
        }
        public static string label5
        {
            get { return _label5[language]; }
        }
        public static string label6
        {
            get { return _label6[language]; }
        }
        public static string label7
        {
            get { return _label7[language]; }
        }
        public static string label8
        {
            get { return _label8[language]; }
        }
        public static string label9
        {
            get { return _label9[language]; }
        }
        public static string rbAuto
        {
            get { return _rbAuto[language]; }
        }
        public static string rbManual
        {
            get { return _rbManual[language]; }
        }
        public static string btPoll
        {
            get { return _btPoll[language]; }
        }
        public static string title
        {
            // Window title; see the note at `_title` about its trailing "v".
            get { return _title[language]; }
        }
        public static string id
        {
            get { return _id[language]; }
        }
        public static string Serial
        {
            get { return _Serial[language]; }
        }
        public static string btOK
        {
            get { return _btOK[language]; }
        }
        public static string btExit
        {
            get { return _btExit[language]; }
        }
        public static string btCancel
        {
            get { return _btCancel[language]; }
        }
        public static string ms
        {
            // Unit without a leading space; `_ms` below returns the spaced variant for placing
            // after a number.
            get { return _mS[language]; }
        }
        public static string s
        {
            get { return _S[language]; }
        }
        public static string _s
        {
            // Property named with a leading underscore; it returns the spaced seconds text stored
            // in `__S`.
            get { return __S[language]; }
        }
        public static string _ms
        {
            get { return __mS[language]; }
        }
        public static string messageIn5V
        {
            get { return _messageIn5V[language]; }
        }
        public static string messageWarning
        {
            get { return _messageWarning[language]; }
        }
        public static string messageSearching
        {
            // Returns a format string, not finished text. Callers must fill {0} and {1} through
            // string.Format.
            get { return _messageSearching[language]; }
        }
        public static string messageSensWithId
        {
            get { return _messageSensWithId[language]; }
        }
        public static string messageNoReply
        {
            // Starts with a space and ends with CRLF, so it reads correctly after
            // `messageSensWithId` plus an identifier.
            get { return _messageNoReply[language]; }
        }
        public static string messagePooling
        {
            get { return _messagePooling[language]; }
        }
        public static string messageErrorWithId
        {
            get { return _messageErrorWithId[language]; }
        }
        public static string messagePressSearch
        {
            get { return _messagePressSearch[language]; }
        }
        public static string messageOutRange
        {
            get { return _messageOutRange[language]; }
        }
        public static string messagePoolingSens
        {
            get { return _messagePoolingSens[language]; }
        }
        public static string messageInadmissibleSymbols
        {
            get { return _messageInadmissibleSymbols[language]; }
        }
        public static string messageInadmissibleExpression
        {
            get { return _messageInadmissibleExpression[language]; }
        }
        public static string messageError
        {
            get { return _messageError[language]; }
        }
        public static string puMPa
        {
            // Pressure-unit labels, one property per unit, each using the same index rule.
            get { return _puMPa[language]; }
        }
        public static string puPa
        {
            get { return _puPa[language]; }
        }
        public static string puBar
        {
            get { return _puBar[language]; }
        }
        public static string pukPa
        {
            get { return _pukPa[language]; }
        }
        public static string puKgf_cm2
        {
            get { return _puKgf_cm2[language]; }
        }
        public static string pumMmHg
        {
            get { return _pumMmHg[language]; }
        }
        public static string Version
        {
            // Returns a format string with one {0} placeholder.
            get { return _Version[language]; }
        }
        public static string ManyWindows
        {
            get { return _ManyWindows[language]; }
        }
        public static string Oblador15
        {
            // Returns the text with its trailing space preserved.
            get { return _Oblador15[language]; }
        }
        public static string FileNotFound
        {
            get { return _FileNotFound[language]; }
        }
        public static string NotPdf
        {
            // Message text about failing to open a pdf file; only the text is supplied here.
            get { return _NotPdf[language]; }
        }
        public static string SensNotFound
        {
            get { return _SensNotFound[language]; }
        }
        public static string SensNotReply
        {
            get { return _SensNotReply[language]; }
        }
        public static string ErrorNumFormat
        {
            // Text for a number that could not be parsed.
            get { return _ErrorNumFormat[language]; }
        }
        public static string PRrbDefaults
        {
            // Option texts for the two pressure-setup choices: restore defaults, or compensate the
            // offset; `PRlabel1` is the prompt for the pressure value.
            get { return _PRrbDefaults[language]; }
        }
        public static string PRrbSetZero
        {
            get { return _PRrbSetZero[language]; }
        }
        public static string PRlabel1
        {
            get { return _PRlabel1[language]; }
        }
        public static string messageNotFuncZero
        {
            get { return _messageNotFuncZero[language]; }
        }
        public static string SPTitle
        {
            // Title and field labels for the sensor-settings window; `SPlabel1` through `SPlabel9`
            // each map to their own array.
            get { return _SPTitle[language]; }
        }
        public static string SPlabel1
        {
            get { return _SPlabel1[language]; }
        }
        public static string SPlabel2
        {
            get { return _SPlabel2[language]; }
        }
        public static string SPlabel3
        {
            get { return _SPlabel3[language]; }
        }
        public static string SPlabel4
        {
            get { return _SPlabel4[language]; }
        }
        public static string SPlabel5
        {
            get { return _SPlabel5[language]; }
        }
        public static string SPlabel6
        {
            get { return _SPlabel6[language]; }
        }
        public static string SPlabel7
        {
            get { return _SPlabel7[language]; }
        }
        public static string SPlabel8
        {
            get { return _SPlabel8[language]; }
        }
        public static string SPlabel9
        {
            get { return _SPlabel9[language]; }
        }
        public static string SPcbFilterEnabledOff
        {
            get { return _SPcbFilterEnabledOff[language]; }
        }
        public static string SPcbFilterEnabled50gz
        {
            // Filter-frequency options; the value shown is the same in both languages apart from
            // the unit letters.
            get { return _SPcbFilterEnabled50gz[language]; }
        }
        public static string SPcbFilterEnabled60gz
        {
            get { return _SPcbFilterEnabled60gz[language]; }
        }
        public static string SPcbRngCheckDis
        {
            // Range-control option texts, disabled and enabled.
            get { return _SPcbRngCheckDis[language]; }
        }
        public static string SPcbRngCheckEnb
        {
            get { return _SPcbRngCheckEnb[language]; }
        }
        public static string SFTitle
        {
            // Title and prompt for the deviation-setting window.
            get { return _SFTitle[language]; }
        }
        public static string SFlabel1
        {
            get { return _SFlabel1[language]; }
        }
        public static string ScaleTime
        {
            // Labels for the time-scale and reading-interval controls.
            get { return _ScaleTime[language]; }
        }
        public static string ReadingInterval
        {
            get { return _ReadingInterval[language]; }
        }
        public static string Time
        {
            // Axis and column captions for time, pressure and temperature.
            get { return _time[language]; }
        }
        public static string Pressure
        {
            get { return _pressure[language]; }
        }
        public static string Temperature
        {
            get { return _temperature[language]; }
        }
        public static string lbRefSensor
        {
            get { return _lbRefSensor[language]; }
        }
        public static string FSChange
        {
            // Caption for the font-size control.
            get { return _FSChange[language]; }
        }
        public static string VtsmiSensorConfig 
        {
            // Menu item captions; the sensor-settings item here and `SPTitle` share the same
            // English wording but come from separate arrays.
            get { return _VtsmiSensorConfig[language]; }
        }
        public static string VtsmiExport
        {
            get { return _VtsmiExport[language]; }
        }
        public static string VtsmiSetZero
        {
            get { return _VtsmiSetZero[language]; }
        }
        public static string VtsmiArrange
        {
            get { return _VtsmiArrange[language]; }
        }
        public static string VtsmiSetIntervalForAll
        {
            get { return _VtsmiSetIntervalForAll[language]; }
        }
        public static string VtsmiSetTimeScaleForAll
        {
            get { return _VtsmiSetTimeScaleForAll[language]; }
        }
        public static string VtsmiAbout
        {
            get { return _VtsmiAbout[language]; }
        }
        public static string VtsmiHelp
        {
            get { return _VtsmiHelp[language]; }
        }
        public static string ExpTitle
        {
            // Captions for the data-export window: title, export-all option, minimum interval with
            // its unit, and the export button.
            get { return _ExpTitle[language]; }
        }
        public static string ExpAllData
        {
            get { return _ExpAllData[language]; }
        }
        public static string ExpInterval
        {
            get { return _ExpInterval[language]; }
        }
        public static string ExpMsec
        {
            get { return _ExpMsec[language]; }
        }
        public static string ExpExportButton
        {
            // Last property of the class, following the same indexed pattern as all the others.
            get { return _ExpExportButton[language]; }
        }
    }
}
