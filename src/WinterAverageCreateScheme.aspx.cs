namespace Welririx.Billing
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// This class is the code behind for WinterAverageApplet
    /// </summary>
    [Serializable()]
    public class WinterAverageCreateScheme : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// Nothing to set up on load; the page's markup and the base Page class supply its
        /// behaviour.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
