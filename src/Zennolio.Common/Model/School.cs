/*
 * Describes one school as a plain mutable object: ID, name, location names, map coordinate, remark
 * and address, each read and written through a property with no checks. Nothing is initialized, so
 * strings start null and SchoolID starts at 0. HQ_User can hold one of these alongside its own
 * separate school ID and name.
 */
namespace Zennolio.Common.Model
{
    using System.Runtime.CompilerServices;

    public class School
    {
        private int m_SchoolID;
        private string m_Name;
        private string m_Province;
        private string m_City;
        private string m_County;
        /// <summary>
        /// A free-form string; no format for the coordinate is enforced here.
        /// </summary>
        private string m_MapCoord;
        private string m_Remark;
        private string m_Address;

        public int SchoolID
        {
            get { return m_SchoolID; }
            set { m_SchoolID = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Province
        {
            get { return m_Province; }
            set { m_Province = value; }
        }

        public string City
        {
            get { return m_City; }
            set { m_City = value; }
        }

        public string County
        {
            get { return m_County; }
            set { m_County = value; }
        }

        public string MapCoord
        {
            get { return m_MapCoord; }
            set { m_MapCoord = value; }
        }

        public string Remark
        {
            get { return m_Remark; }
            set { m_Remark = value; }
        }

        public string Address
        {
            get { return m_Address; }
            set { m_Address = value; }
        }
    }
}
