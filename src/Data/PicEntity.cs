/*
 * Describes a picture by its picture path, its icon path and a list of named properties. The
 * property list is created only when Properties is first read. Count reports 0 without creating
 * the list. The copy constructor keeps an uncreated list uncreated and otherwise copies it into a
 * new list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Microsoft.MSRA.MS2.LLK.Data
{
    public class PicEntity
    {
        public int Count
        {
            get
            {
                // Reads the field, not Properties, so asking for the count never creates the list.
                if (m_listProperty == null)
                    return 0;
                return m_listProperty.Count;
            }
        }
        private string m_szIconPath;
        public string IconPath
        {
            get
            {
                return m_szIconPath;
            }
            set
            {
                m_szIconPath = value;
            }
        }
        private string m_szPicturePath;
        public string PicturePath
        {
            get
            {
                return m_szPicturePath;
            }
            set
            {
                m_szPicturePath = value;
            }
        }
        private List<PicEntityProperty> m_listProperty;
        public List<PicEntityProperty> Properties
        {
            get
            {
                // Lazy creation, so callers can add to Properties without checking for null first.
                if (m_listProperty == null)
                {
                    m_listProperty = new List<PicEntityProperty>();
                }
                return m_listProperty;
            }
        }
        public PicEntity()
        {
        }
        public PicEntity(PicEntity picEntity)
        {
            // A null source leaves both paths and the list at their defaults.
            if (picEntity == null)
            {
                return;
            }
            this.m_szPicturePath = picEntity.PicturePath;
            this.m_szIconPath = picEntity.IconPath;
            if (picEntity.m_listProperty == null)
            {
                this.m_listProperty = null;
            }
            else
            {
                // The new list holds the same PicEntityProperty objects, so changing one property
                // object is seen through both entities. Adding to or removing from one list does
                // not change the other.
                this.m_listProperty = new List<PicEntityProperty>(picEntity.m_listProperty);
            }
        }
    }//end class.
}
