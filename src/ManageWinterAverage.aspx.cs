namespace Welririx.Billing
{
    using System;


    /// <summary>
    /// Summary description for ManageWinterAverage.
    /// 
    /// </summary>
    public class ManageWinterAverage : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// Service definition setup tree.
        /// </summary>
        protected Welririx.UI.Web.Controls.Tree trWinterAverageSetup;

        /// <summary>
        /// Group box holding the setup tree.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupBox gbServiceDefinitionSetupTree;

        /// <summary>
        /// Group area.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupBox GroupArea1;

        /// <summary>
        /// Splitter between the tree and the detail area.
        /// </summary>
        protected Welririx.UI.Web.Controls.Splitter Splitter1;

        /// <summary>
        /// First button.
        /// </summary>
        protected Welririx.UI.Web.Controls.Button button1;

        /// <summary>
        /// Second button.
        /// </summary>
        protected Welririx.UI.Web.Controls.Button button2;

        /// <summary>
        /// Third button.
        /// </summary>
        protected Welririx.UI.Web.Controls.Button button3;

        /// <summary>
        /// Container for the service definition user control.
        /// </summary>
        protected Welririx.UI.Web.Controls.UserControlContainer uccWinterAverage;

        /// <summary>
        /// Service definition navigation bar.
        /// </summary>
        protected Welririx.UI.Web.Controls.NavigationBar nbServiceDefinition;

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
            // Handlers are wired before base.OnInit runs, so the Load subscription is in place
            // before any Init work in the base class. Page_Load is empty because the tree and the
            // user control container on this page are driven by ManageWinterAverageApplet. That
            // applet finds them by the IDs trWinterAverageSetup and uccWinterAverage, so those
            // control IDs must stay as they are.
            base.OnInit(e);
        }

        /// <summary>
        /// InitializeComponent - load event handler
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
