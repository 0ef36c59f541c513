/*
 * Carries the settings of one conference room as a mutable record with one unchecked backing field
 * per property, so every string stays null until a caller assigns it.
 */
using System;
namespace agsXMPPMethods
{
    public class ConferenceObj
    {
        private String m_Name;
        private String m_JidName;
        private String m_Subject;
        private String m_Description;
        /// <summary>
        /// Starts false when the object is created; the class does not derive it from the other
        /// fields.
        /// </summary>
        private Boolean m_Persistent;
        private String m_Owner;

        public String Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public String JidName
        {
            get { return m_JidName; }
            set { m_JidName = value; }
        }
        public String Subject
        {
            get { return m_Subject; }
            set { m_Subject = value; }
        }
        public String Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }
        public Boolean Persistent
        {
            get { return m_Persistent; } 
            set { m_Persistent = value; }
        }
        public String Owner
        {
            get { return m_Owner; } 
            set { m_Owner = value; }
        }
    }
}
