namespace Welririx.Billing
{
    using System;

    /// <summary>
    /// Summary description for WinterAverageFormulaPopup.
    /// </summary>
    public class WinterAverageFormulaPopup : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// Formula grid.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid grdFormula;

        /// <summary>
        /// Page navigation bar.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;

        #region Event Handlers

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
        }
        #endregion

        #region Web Form Designer generated code

        /// <summary>
        /// OnInit - raised at initialization
        /// </summary>
        /// <param name="e">EventArgs provided from initialization.</param>
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            this.InitializeComponent();
            // Raises the Init event for any subscribers of the base page, so leaving it out would
            // skip their handlers. It runs after InitializeComponent, so Page_Load is already
            // attached to Load by the time base initialization happens.
            base.OnInit(e);
        }

        /// <summary>
        /// InitializeComponent - load event handler
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
