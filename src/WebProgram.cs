/*
 * Holds a program's table names, its data source and its two collections of page controls, all
 * hidden from the property grid. Control ids come from a per-instance counter that starts at zero.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace drateTra
{
    /// <summary>
    /// 程序节点：拥有列表控件和编辑控件，并带角色权限
    /// </summary>
    [Serializable]
    public class WebProgram : ViewingNode, IWebProgram
    {
        private IList<PageControl> _listControls = new List<PageControl>();
        private IList<PageControl> _editControls = new List<PageControl>();
        /// <summary>
        /// Nothing here seeds this counter from controls already in the lists; each new instance
        /// starts again at zero.
        /// </summary>
        private int _lastControlID = 0;

        [Browsable(false)]
        public string ListTableName { get; set; }

        [Browsable(false)]
        public string EditTableName { get; set; }

        [Browsable(false)]
        public string DataSourceID { get; set; }

        [Browsable(false)]
        public IList<PageControl> ListControls { get { return _listControls; } }

        [Browsable(false)]
        public IList<PageControl> EditControls { get { return _editControls; } }

        [Browsable(false)]
        public bool CustomTableHeader { get; set; }

        /// <summary>
        /// Each call hands out the next control id.
        /// </summary>
        public int GetNewControlID()
        {
            return ++_lastControlID;
        }
    }
}
