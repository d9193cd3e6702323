namespace Oblador.MViewer.Properties
{
    /// <summary>
    /// Строго типизированный доступ к ресурсам Properties\Resources.resx
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Oblador.MViewer.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Изображение кнопки меню окна датчика
        /// </summary>
        internal static global::System.Drawing.Bitmap Menu_icon
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Menu_icon"))); }
        }
    }
}
