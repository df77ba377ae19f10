using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Server;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;

namespace Welririx.Billing
{
	public class WinterAverageSelectScheme : Welririx.UI.Web.Controls.Page
	{

		#region Declarations
		/// <summary>
		/// These protected fields are bound by ID to controls declared in the page markup. Renaming
		/// one here without renaming its markup control leaves the field null at run time.
		/// </summary>
		protected GroupArea gaNodeInfo;
		protected NavigationBar nbNodeInfo;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.Grid gdNodeInfo;

		#endregion Declarations

		#region Constants
		#endregion Constants

		#region Page Methods

		/// <summary>
		/// Page Load Event.
		/// </summary>
		/// <param name="sender">Object that triggered this event.</param>
		/// <param name="e">EventArgs.</param>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion Page Methods

		#region Web Form Designer generated code
		/// <summary>
		/// Raises OnInt event
		/// </summary>
		/// <param name="e">Event Args ( use Empty ). </param>
		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first, so the Load handler is attached during base
			// initialization, well before the Load stage raises it.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion Web Form Designer generated code

	}
}
