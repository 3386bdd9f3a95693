/*
 * Holds the state of one board block: its status, an integer used for comparison and an image ID.
 * The properties store and return values unchanged, with no validation or logic, so no range or
 * consistency between them is enforced here.
 */
namespace Microsoft.MSRA.MS2.LLK.Logic
{
    class Block
    {
        private Status m_BlockStatus;

        private int m_ComparedValue;

        private int m_ImageID;

        public Status BlockStatus
        {
            get
            {
                return m_BlockStatus;
            }

            set
            {
                m_BlockStatus = value;
            }
        }

        public int ComparedValue
        {
            get
            {
                return m_ComparedValue;
            }

            set
            {
                m_ComparedValue = value;
            }
        }

        public int ImageID
        {
            get
            {
                return this.m_ImageID;
            }

            set
            {
                this.m_ImageID = value;
            }
        }

    }
}
