namespace Welririx.Billing
{
    using System;
    using System.Web.UI;

    /// <summary>
    /// Summary description for WinterAverageSchemeDetails.
    /// </summary>
    public class WinterAverageSchemeDetails : UserControl
    {
        #region Event handlers

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
