/*
 * Holds one entry of a version history: version text, date, remark, a list of nested child entries
 * that forms a tree, and an expanded flag. Each property just reads or stores its backing field.
 */
using System;
using System.Collections.Generic;

namespace Zennolio.Module.VersionHistory
{
    public class VersionHistoryModel
    {
        String m_Version;
        DateTime m_VersionDate;
        String m_VersionRemark;
        /// <summary>
        /// Starts as an empty list, so Child is non-null unless a caller assigns null.
        /// </summary>
        List<VersionHistoryModel> m_Child = new List<VersionHistoryModel>();
        /// <summary>
        /// New entries start expanded.
        /// </summary>
        Boolean m_IsExpansion = true;

        public String Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }

        public DateTime VersionDate
        {
            get { return m_VersionDate; }
            set { m_VersionDate = value; }
        }

        public String VersionRemark
        {
            get { return m_VersionRemark; }
            set { m_VersionRemark = value; }
        }

        public List<VersionHistoryModel> Child
        {
            get { return m_Child; }
            set { m_Child = value; }
        }

        public Boolean IsExpansion
        {
            get { return m_IsExpansion; }
            set { m_IsExpansion = value; }
        }
    }
}
