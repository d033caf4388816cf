/*
 * Lets a ListPageControl's title XML be edited as a copy. EditedTitleXml starts as the control's
 * Titles and is written back only by Apply, while Titles reads and writes the control directly.
 */
namespace drateTra
{
    public class ListTableColumnHeader
    {
        public ListTableColumnHeader(ListPageControl ctrl)
        {
            _parent = ctrl;
            EditedTitleXml = ctrl.Titles;
        }

        ListPageControl _parent;

        public int ControlId { get { return _parent.ControlID; } }

        public string ControlTitle { get { return _parent.ControlTitle; } }

        public string EditedTitleXml { get; set; }
        public string Titles { get { return _parent.Titles; } set { _parent.Titles = value; } }

        public void Apply()
        {
            _parent.Titles = EditedTitleXml;
        }
    }
}
