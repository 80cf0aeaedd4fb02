// Stand-in for Prism (not served): region navigation. The app registers each region with an IRegion of its
// own that shows views in its layout, and gives the region manager a function that makes a view from its name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        void RequestNavigate(string regionName, string source);
    }

    /// <summary>
    /// A place in the app's layout that shows views.
    /// </summary>
    public interface IRegion
    {
        void Add(object view);

        void Activate(object view);
    }

    public class RegionManager : IRegionManager
    {
        private readonly Func<string, object> _createView;
        private readonly Dictionary<string, (IRegion Region, List<object> Views)> _regions = new Dictionary<string, (IRegion, List<object>)>();

        /// <param name="createView">Makes the view that a navigation name (the view's type name) stands for.</param>
        public RegionManager(Func<string, object> createView)
        {
            _createView = createView;
        }

        public void RegisterRegion(string regionName, IRegion region)
        {
            _regions[regionName] = (region, new List<object>());
        }

        /// <summary>
        /// Activates the region's view whose type name is source; a view not in the region yet is made first
        /// and added to it.
        /// </summary>
        public void RequestNavigate(string regionName, string source)
        {
            var (region, views) = _regions[regionName];
            var view = views.FirstOrDefault(v => v.GetType().Name == source);
            if (view == null)
            {
                view = _createView(source);
                views.Add(view);
                region.Add(view);
            }
            region.Activate(view);
        }
    }
}
