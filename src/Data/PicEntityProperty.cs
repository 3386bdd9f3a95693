/*
 * Holds one name, value and kind triple for a picture entry, with no checks on its input. The
 * parameterless constructor leaves Name and Value null and Kind at its default value.
 */
namespace Microsoft.MSRA.MS2.LLK.Data
{
   public class PicEntityProperty
    {
        public PicEntityProperty()
        {
        }
        /// <summary>
        /// Stores the arguments exactly as given, including null strings.
        /// </summary>
        public PicEntityProperty(string name, string value, Property_Kind kind)
        {
            m_szName = name;
            m_szValue = value;
            m_pkKind = kind;
        }

        private string m_szName;
        public string Name
        {
            get
            {
                return m_szName;
            }
            set
            {
                m_szName = value;
            }
        }
        private string m_szValue;
        public string Value
        {
            get
            {
                return m_szValue;
            }
            set
            {
				m_szValue = value;
            }
        }
		private Property_Kind m_pkKind;
       public Property_Kind Kind
        {
            get
            {
                return m_pkKind;
            }
            set
            {
                m_pkKind = value;
            }
        }
    }
}
