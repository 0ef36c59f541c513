/*
 * Describes one school as independent text properties, from its name and web address to its map
 * position, address parts and photo, each a plain get/set over its own field.
 */
using System;

namespace agsXMPPMethods
{
    public class School
    {
        private String m_Name;          //学校名称
        private String m_Remark;        //学校简介
        private String m_Url;           //学校网址
        /// <summary>
        /// Stored as a single string; the class neither splits it nor checks the coordinate format.
        /// </summary>
        private String m_MapCoord;      //学校地图坐标
        /// <summary>
        /// The address is kept in four separate parts from province down to street. Each part can
        /// be null on its own, so display code must cope with gaps.
        /// </summary>
        private String m_Province;      //省/市
        private String m_City;          //市   用户详细资料查询里如果省和市都为空，就代表没有输入相关行政单位
        private String m_Country;       //区/县
        private String m_Street;        //街/村
        private String m_Photo;         //学校照片

        public String Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public String Remark
        {
            get { return m_Remark; }
            set { m_Remark = value; }
        }
        public String Url
        {
            get { return m_Url; }
            set { m_Url = value; }
        }
        public String MapCoord
        {
            get { return m_MapCoord; }
            set { m_MapCoord = value; }
        }
        public String Province
        {
            get { return m_Province; }
            set { m_Province = value; }
        }
        public String City
        {
            get { return m_City; }
            set { m_City = value; }
        }
        public String Country
        {
            get { return m_Country; }
            set { m_Country = value; }
        }
        public String Street
        {
            get { return m_Street; }
            set { m_Street = value; }
        }
        public String Photo
        {
            get { return m_Photo; }
            set { m_Photo = value; }
        }
    }
}
