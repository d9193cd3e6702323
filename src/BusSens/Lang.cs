/*
 * Holds the library's user-facing messages in Russian and English and picks one by the static
 * index Lang.Language. Each message is a two-element array, with index 0 for Russian and 1 for
 * English, matching the constants in Language. The properties index into the array on every read,
 * so a change to Lang.Language takes effect for the next message built. Some messages are
 * composite formats that are filled in by string.Format where the exception is thrown.
 */
namespace Oblador.BusSens
{
    /// <summary>
    /// Номера языков сообщений библиотеки
    /// </summary>
    public static class Language
    {
        public const int RU = 0;
        public const int EN = 1;
    }

    /// <summary>
    /// Сообщения библиотеки на русском (индекс 0) и английском (индекс 1)
    /// </summary>
    public static class Lang
    {
        /// <summary>
        /// Язык сообщений: Language.RU или Language.EN
        /// </summary>
        public static int Language = BusSens.Language.RU;

        static string[] _NoReply = new string[] { "Датчик не отвечает", "The sensor doesn't respond" };
        static string[] _BadReply = new string[] { "Искажённый ответ датчика", "Corrupted reply of the sensor" };
        static string[] _ExceptionReply = new string[] { "Датчик отклонил запрос, код ошибки Modbus {0}", "The sensor rejected the request, Modbus exception code {0}" };
        static string[] _NotWritten = new string[] { "Значение {0} не записалось в датчик", "The value {0} was not written to the sensor" };
        static string[] _ShiftOutRange = new string[] { "Смещение нуля {0:G4} больше допустимого {1:G4}", "The zero shift {0:G4} exceeds the allowed {1:G4}" };

        /// <summary>
        /// A Language value other than 0 or 1 makes every property throw IndexOutOfRangeException.
        /// </summary>
        public static string NoReply { get { return _NoReply[Language]; } }
        public static string BadReply { get { return _BadReply[Language]; } }
        public static string ExceptionReply { get { return _ExceptionReply[Language]; } }
        public static string NotWritten { get { return _NotWritten[Language]; } }
        public static string ShiftOutRange { get { return _ShiftOutRange[Language]; } }
    }
}
