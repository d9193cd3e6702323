using System;

namespace Oblador.MViewer
{
    /// <summary>
    /// Класс реализующий t=exp(v/divisor)*factor и v=divisor*ln(t/factor)
    /// </summary>
    class ExpLnFunction
    {
        double factor;
        double divisor;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="factor">Масштабный коэфициент</param>
        /// <param name="divisor">Делитель</param>
        public ExpLnFunction(double factor, double divisor)
        {
            this.factor = factor;
            this.divisor = divisor;
        }
        /// <summary>
        /// Реализует t=exp(v/divisor)*factor
        /// </summary>
        /// <param name="value">Значение v</param>
        /// <returns></returns>
        public long Exp(long value)
        {
            // value / divisor is computed in double since divisor is double; the result is
            // truncated toward zero, not rounded, so Exp(0) returns factor with its fraction
            // dropped.
            return (long)(factor * Math.Exp(value / divisor));
        }
        /// <summary>
        /// Реализует v=divisor*ln(t/factor)
        /// </summary>
        /// <param name="value">Значение t</param>
        /// <returns></returns>
        public int Ln(long value)
        {
            // t must be positive, because Math.Log returns NaN for a negative argument and
            // negative infinity for zero; the cast truncates, so Ln(Exp(v)) can come back one
            // below v.
            return (int)(divisor *  Math.Log(value / factor));
        }
    }
}
