/*
 * Records the UIType a context was built for, fixed after construction.
 */
namespace QuavaVan
{
    public class BaseContext
    {
        public BaseContext(UIType viewType)
        {
            ViewType = viewType;
        }

        public UIType ViewType { get; private set; }
    }
}
