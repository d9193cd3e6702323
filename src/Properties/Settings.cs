namespace Oblador.MViewer.Properties
{
    /// <summary>
    /// Пользовательские настройки программы; Program.Main сохраняет их при выходе
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Индикация температуры: 0 только давление, 1 температура цифрами, 2 цифрами и на оси Y2,
        /// 3 только температура
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TMode
        {
            get { return ((int)(this["TMode"])); }
            set { this["TMode"] = value; }
        }

        /// <summary>
        /// Наибольшее допустимое смещение нуля, доля размаха диапазона датчика
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.1")]
        public double ZeroRange
        {
            get { return ((double)(this["ZeroRange"])); }
            set { this["ZeroRange"] = value; }
        }

        /// <summary>
        /// Наименьший интервал опроса, мс
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int MinInterval
        {
            get { return ((int)(this["MinInterval"])); }
            set { this["MinInterval"] = value; }
        }

        /// <summary>
        /// Наибольший интервал опроса, мс
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60000")]
        public int MaxInterval
        {
            get { return ((int)(this["MaxInterval"])); }
            set { this["MaxInterval"] = value; }
        }
    }
}
