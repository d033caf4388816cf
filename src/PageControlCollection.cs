/*
 * Base class holding a BindingSource; reading Source or calling RefreshData resets bindings so
 * bound controls re-read values, with the schema treated as unchanged.
 */
using drateTra;
using System.Windows.Forms;

namespace drateTra
{
    public abstract class PageControlCollection
    {
        protected BindingSource _bs = new BindingSource();

        public BindingSource Source
        {
            get
            {
                _bs.ResetBindings(false);
                return _bs;
            }
        }
        public void RefreshData()
        {
            _bs.ResetBindings(false);
        }
    }
}
