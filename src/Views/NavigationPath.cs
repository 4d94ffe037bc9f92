/*
 * Ordered list of views a lesson steps through after a question; each view finds its neighbours
 * from its own position in Views.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Views
{
    public class NavigationPath
    {        
        public NavigationPath()
        {
            Views = new List<ViewBase>();
        }

        public List<ViewBase> Views { get; private set; }

        public ViewBase GetFirst()
        {
            return Views.First();
        }

        public ViewBase GetBack(ViewBase currentView)
        {
            var index = Views.IndexOf(currentView);
            // A view that is missing from the list (IndexOf gives -1), or the first entry, leads
            // to an out-of-range index here.
            return Views[index - 1];
        }

        public ViewBase GetNext(ViewBase currentView)
        {
            var index = Views.IndexOf(currentView);
            // The last entry has no successor here, and a missing view gets Views[0].
            return Views[index + 1];
        }

        public ViewBase GetLast()
        {
            return Views.Last();
        }
    }
}
