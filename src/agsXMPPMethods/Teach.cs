/*
 * Records one teacher's job details as six unchecked text properties; RosterUser holds one of
 * these objects per user.
 */
using System;

namespace agsXMPPMethods
{
    public class Teach
    {
        private String m_Position;  //职位
        private String m_JobTitle;  //职称
        /// <summary>
        /// Kept as a string, so it is not limited to whole years, and any arithmetic needs the
        /// caller to parse it first; it is null until set.
        /// </summary>
        private String m_TeachAge;  //教龄
        private String m_SubjectName;  //从教学科
        private String m_GradeName;    //从教年级
        private String m_VersionName;  //教材版本
        public String Position
        {
            get { return m_Position; }
            set { m_Position = value; }
        }
        public String JobTitle
        {
            get { return m_JobTitle; }
            set { m_JobTitle = value; }
        }
        public String TeachAge
        {
            get { return m_TeachAge; }
            set { m_TeachAge = value; }
        }
        public String SubjectName
        {
            get { return m_SubjectName; }
            set { m_SubjectName = value; }
        }
        public String GradeName
        {
            get { return m_GradeName; }
            set { m_GradeName = value; }
        }
        public String VersionName
        {
            get { return m_VersionName; }
            set { m_VersionName = value; }
        }
    }
}
