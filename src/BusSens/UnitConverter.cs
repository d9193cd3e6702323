namespace Oblador.BusSens
{
    /// <summary>
    /// Единицы давления датчика, в порядке их кодов в регистрах
    /// </summary>
    public enum PressureUnit : ushort
    {
        Pa = 0,
        kPa,
        MPa,
        Bar,
        Psi,
        kgf_cm2,
        mmHg,
        /// <summary>
        /// Проценты размаха диапазона датчика
        /// </summary>
        pcnt
    }

    /// <summary>
    /// Перевод давления из одних единиц в другие
    /// </summary>
    public static class UnitConverter
    {
        /// <summary>
        /// Сколько единиц приходится на один паскаль, по порядку PressureUnit; у процентов
        /// постоянного множителя нет
        /// </summary>
        static double[] k = new double[] { 1, 0.001, 1E-06, 1E-05, 0.0001450377, 1.019716E-05, 0.00750064, double.NaN };

        /// <summary>
        /// Переводит значение; проценты считаются от размаха диапазона range в его единицах
        /// </summary>
        public static double Convert(PressureUnit from, PressureUnit to, double value, SensorRange range)
        {
            if (from == PressureUnit.pcnt)
            {
                value = range.Down + value / 100 * (range.Up - range.Down);
                from = range.Unit;
            }
            if (to == PressureUnit.pcnt)
                return (Convert(from, range.Unit, value, range) - range.Down) / (range.Up - range.Down) * 100;
            return value * GetConvertK(from, to);
        }

        /// <summary>
        /// Множитель перевода из from в to; для процентов NaN
        /// </summary>
        public static double GetConvertK(PressureUnit from, PressureUnit to)
        {
            return k[(int)to] / k[(int)from];
        }
    }
}
