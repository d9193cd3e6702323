using System.Diagnostics.Contracts;
using ZedGraph;

namespace Oblador.MViewer
{
    /// <summary>
    /// Диапазон значений
    /// </summary>
    public struct Range
    {
        /// <summary>
        /// Создает новый экземпляр диапазона
        /// </summary>
        /// <param name="max">Максимум</param>
        /// <param name="min">Минимум</param>
        public Range(double max, double min)
            : this()
        {
            // The constructor takes max first, then min, so arguments in the other order give a
            // negative Delta.
            Max = max;
            Min = min;
        }

        /// <summary>
        /// Максимальное значение
        /// </summary>
        public double Max;

        /// <summary>
        /// Минимальное значение
        /// </summary>
        public double Min;

        /// <summary>
        /// Размах
        /// </summary>
        public double Delta { get { return Max - Min; } }

        /// <summary>
        /// Устанавливает границы шкалы по диапазону
        /// </summary>
        /// <param name="scale">Шкала</param>
        public void Set(Scale scale)
        {
            // Max is set before Min on the ZedGraph scale; both are copied as they stand, with no
            // check that Min is below Max.
            scale.Max = Max;
            scale.Min = Min;
        }
    }
}
