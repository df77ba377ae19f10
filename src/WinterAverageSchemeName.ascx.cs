namespace Welririx.Billing
{
    using System;
    using System.Web;
    using System.Web.UI;

    /// <summary>
    /// This class is the code behind for the winter average scheme name user control.
    /// </summary>
    [Serializable()]
    public class WinterAverageSchemeName : UserControl
    {
        /// <summary>
        /// Nothing to set up on load; the control's markup supplies its content.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
