// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.UIElementCollection, a panel's children.
using System.Collections.Generic;

namespace System.Windows.Controls
{
    public class UIElementCollection
    {
        private readonly List<UIElement> elements = new List<UIElement>();

        public int Count => elements.Count;

        public int Add(UIElement element)
        {
            if (element == null) throw new ArgumentNullException(nameof(element));
            // Unlike WPF, adding an element here does not make it a child of the panel, and an
            // element that already has a parent is not rejected.
            elements.Add(element);
            return elements.Count - 1;
        }

        public Collections.IEnumerator GetEnumerator() => elements.GetEnumerator();
    }
}
