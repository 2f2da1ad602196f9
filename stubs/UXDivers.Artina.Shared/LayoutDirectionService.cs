// Stand-in for the Grial kit's layout direction service: reads and switches left to right / right to left.
using System;
using System.Globalization;
using Xamarin.Forms;

[assembly: Dependency(typeof(UXDivers.Artina.Shared.LayoutDirectionServiceLocator))]

namespace UXDivers.Artina.Shared
{
    public enum LayoutDirection
    {
        LeftToRight,
        RightToLeft
    }

    public interface ILayoutDirectionService
    {
        LayoutDirection LayoutDirection { get; }

        event EventHandler LayoutDirectionChanged;

        LayoutDirection ReadCultureLayoutDirection(CultureInfo culture);

        void SimulateLayoutDirectionChange(LayoutDirection layoutDirection);
    }

    public interface ILayoutDirectionServiceLocator
    {
        ILayoutDirectionService Service { get; }
    }

    public class LayoutDirectionServiceLocator : ILayoutDirectionServiceLocator
    {
        public ILayoutDirectionService Service => LayoutDirectionService.Instance;
    }

    internal class LayoutDirectionService : ILayoutDirectionService
    {
        internal static readonly LayoutDirectionService Instance = new LayoutDirectionService();

        private LayoutDirectionService()
        {
            LayoutDirection = ReadCultureLayoutDirection(CultureService.Instance.CurrentCulture);
        }

        public LayoutDirection LayoutDirection { get; private set; }

        public event EventHandler LayoutDirectionChanged;

        public LayoutDirection ReadCultureLayoutDirection(CultureInfo culture)
        {
            return culture.TextInfo.IsRightToLeft ? LayoutDirection.RightToLeft : LayoutDirection.LeftToRight;
        }

        public void SimulateLayoutDirectionChange(LayoutDirection layoutDirection)
        {
            if (LayoutDirection == layoutDirection)
            {
                return;
            }
            LayoutDirection = layoutDirection;
            LayoutDirectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
