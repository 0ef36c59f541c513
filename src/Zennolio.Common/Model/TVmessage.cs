/*
 * Pairs a name with an info string; both start null and are stored without checks.
 */
namespace Zennolio.Common.Model
{
    public class TVmessage
    {
        private string m_Name;

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private string m_Info;

        public string Info
        {
            get { return m_Info; }
            set { m_Info = value; }
        }
    }
}
