/*
 * Helpers for the chart viewer: a pressure unit becomes its display label, a point list yields the
 * Y bounds inside an X window, and a long is rounded to a multiple of one of the given divisors.
 */
using System;
using System.Diagnostics.Contracts;
using Oblador.BusSens;
using ZedGraph;

namespace Oblador.MViewer
{
    /// <summary>
    /// Вспомогательные функции
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Most labels come from LangVisualizer resources, while psi and percent are fixed
        /// literals.
        /// </summary>
        public static string GetDescription(PressureUnit value)
        {
            switch (value)
            {
                case PressureUnit.kPa:
                    return LangVisualizer.pukPa;

                case PressureUnit.Pa:
                    return LangVisualizer.puPa;

                case PressureUnit.Psi:
                    return "psi";

                case PressureUnit.Bar:
                    return LangVisualizer.puBar;

                case PressureUnit.MPa:
                    return LangVisualizer.puMPa;

                case PressureUnit.kgf_cm2:
                    return LangVisualizer.puKgf_cm2;

                case PressureUnit.mmHg:
                    return LangVisualizer.pumMmHg;

                case PressureUnit.pcnt:
                    return "%";
            }
            // Any enum value not matched above, such as an undefined numeric cast, ends here with
            // a plain Exception.
            throw new Exception();
        }

        /// <summary>
        /// Возвращает границы (минимальное и максимальное значения) в наборе точек
        /// </summary>
        /// <param name="points"> Набор точек</param>
        /// <param name="maxX">верхняя граница, максимальное значение по Х</param>
        /// <param name="minX">нижняя граница, минимальное значение по Х</param>
        public static Range GetRange(this IPointList points, double maxX, double minX)
        {
            // The start values are inverted, so the first point in the window sets both bounds.
            double max = double.MinValue;
            double min = double.MaxValue;

            for (int i = 0; i < points.Count; i++)
            {
                // Both X bounds are exclusive, so a point lying exactly on minX or maxX is
                // ignored.
                if ((points[i].X > minX) && (points[i].X < maxX))
                {
                    if (points[i].Y > max)
                    {
                        max = points[i].Y;
                    }

                    if (points[i].Y < min)
                    {
                        min = points[i].Y;
                    }
                }
            }

            // min stays above max only when no point fell inside the window, so an empty list or
            // window gives the range 0..0.
            if (min > max)
            {
                max = min = 0;
            }

            return new Range(max, min);
        }

        /// <summary>
        /// Divisors are tried from largest to smallest on a sorted copy, leaving the caller's array
        /// unchanged.
        /// </summary>
        public static long CorrectHuman(long value, int[] divisors)
        {
            //  Создаем копию массива делителей
            int[] toSort = new int[divisors.Length];
            Array.Copy(divisors, toSort, divisors.Length);

            //  Сортируем его по убыванию
            Array.Sort<int>(toSort, (x, y) => y.CompareTo(x));

            foreach (int divisor in toSort)
            {
                // The quotient uses integer division. With divisors {10, 100} and value 347,
                // 347/100 = 3 passes, so 347 becomes round(3.47)*100 = 300. Zero or negative
                // values never pass and come back unchanged.
                if (value / divisor > 2)
                {
                    //  Кратно округляем
                    value = (int)Math.Round((double)value / divisor) * divisor;
                    break;
                }
            }
            return value;
        }
    }
}
