using WSBKernel;

namespace WSBSystem
{
    /// <summary>
    /// The product: its language (the kernel's default charset) and its general options.
    /// </summary>
    public class WSProduct
    {
        private readonly WRECOG_CharSet m_Charset;

        public WSProduct(WRECOG_CharSet charset, bool bDisplayMiddleName)
        {
            m_Charset = charset;
            IsDisplayMiddleName = bDisplayMiddleName;
        }

        public WRECOG_CharSet GetDefaultKernelCharset()
        {
            return m_Charset;
        }

        public bool IsDisplayMiddleName { get; private set; }

        /// <summary>
        /// The general option of the name order (family name first or given name first); changing
        /// it raises OnGeneralOptionModify.
        /// </summary>
        public bool IsFamilyNameFirst
        {
            get { return WSNameGroup.FamilyNameFirst; }
            set
            {
                WSNameGroup.FamilyNameFirst = value;
                if (WSSystem.GetSystem() != null)
                    WSSystem.GetSystem().GetEvent().NotifyGeneralOptionModify(this);
            }
        }
    }
}
