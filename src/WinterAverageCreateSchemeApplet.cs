/*
 * Shows a modal window where the user picks an account node source from a grid, sets averaging
 * options and a formula, and passes the winter-average setup on to a scheme-selection child
 * applet. SetDefaultValues puts one setup component into CompList, and every later step reads and
 * writes that same shared instance. InitView stamps the setup key on it and opens the window.
 * InitialLoad then fills the grid with the configured account schemes, minus the node sources
 * already used around that setup. On save, DefaultSaveRule checks the grid selection, the priority
 * and the months in that order before calling the child, whose "ChildSave" reply closes this view.
 */
using System;
using System.Collections;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Server;

namespace Welririx.Billing
{
	public class WinterAverageCreateSchemeApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region Messages
		/// <summary>
		/// Codes attached to the error Results raised here. NULLComponent is also reused when
		/// formula validation fails, so a code alone does not pin down the cause.
		/// </summary>
		public struct ResultCodesApplet
		{
			public static long NULLComponent = 0;
			public static long FAILEDOperation = 1;
			public static long NULLGridState = 2;
			public static long FAILEDLoad = 3;
		}
		#endregion Messages
		
		#region Constants
		/// <summary>
		/// CompList ID of the shared setup component. SetDefaultValues registers it under this key
		/// and every other method looks it up by the same key, so the two must stay identical.
		/// </summary>
		private const string m_WASETUPDETAILS = "WASetupDetails";
		/// <summary>
		/// Moniker for NewComponent. It is also passed as context to the formula popup and to
		/// AppletUtilities.ValidateFormula.
		/// </summary>
		private const string m_WINTERAVERAGESETUPMoniker = "Welririx.Billing.WASetup";
		private const string m_WINTERAVERAGESETUPSMoniker = "Welririx.Billing.WASetupCollection";
		private const string m_WINTERAVERAGESELECTSCHEMEApplet = "Welririx.Billing.WinterAverageSelectSchemeApplet";
		private const string m_WINTERAVERAGEFORMULAPOPUPApplet = "Welririx.Billing.WinterAverageFormulaPopupApplet";
		/// <summary>
		/// Size of the modal window opened by InitView.
		/// </summary>
		private const int		m_WIDTH			= 650;
		private const int		m_HEIGHT		= 630;
		/// <summary>
		/// Grid name used two ways: FindControl when binding data, and GetControlValueContaining
		/// when reading the posted selection.
		/// </summary>
		private const string m_ACCOUNTGrid = "grdWAAccount";
		private const string m_INTERIMAVGEditBox = "ebInterimAvg";
		private const string m_INTERIMAVGCheckBox = "chkInterimAvg";
		private const string m_FORMULAEditbox = "ebFormula";
		private const string m_ACCOUNTWinterAverageSchemes = "AccountWinterAverageSchemes";
		/// <summary>
		/// Event name handed to both the formula popup and formula validation, so both look up
		/// formulas in the same context.
		/// </summary>
		private const string m_EVTNAME = "WinterAverageFormula";
		//Page URL Constant
		private string m_PAGEURL = "WinterAverageCreateScheme.aspx";
		#endregion Constants
		
		#region Attributes
		#endregion Attributes
		
		#region Properties
		protected override string PageUrl
		{
			
			get
			{
				return base.PagePath + "/" + m_PAGEURL; 
			}
		}
		#endregion Properties
		
		#region Constructors
		public WinterAverageCreateSchemeApplet()
		{
		}
		#endregion Constructors
		
		#region Public Methods

		/// <summary>
		/// Creates the setup component and registers it for the other handlers. If NewComponent
		/// returns null, nothing is added and no error is raised here; the failure only shows up
		/// later, as NULLComponent errors in InitView, InitialLoad or save.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			result += base.SetDefaultValues();

			if(result.IsSuccess)
			{
				IWASetup objCompWASetup = this.NewComponent(m_WINTERAVERAGESETUPMoniker, this.CurrentUser) as IWASetup;

				if(objCompWASetup != null)
				{
					CompList.Add(objCompWASetup, m_WASETUPDETAILS);
				}
			}

			return result;
		}

		protected override void CleanUpStateSettings()
		{

			base.CleanUpStateSettings ();
		}


		/// <summary>
		/// Must run after SetDefaultValues, because it needs the registered component. The key is
		/// set before the window opens because InitialLoad reads WASetupKey to decide which node
		/// sources to hide from the grid. If the component is missing, the window is not opened.
		/// </summary>
		public Welririx.Core.Result InitView (int p_iWASetupKey)
		{
			Result result = Result.Success;
			IWASetup objCompWASetup = CompList.GetByID(m_WASETUPDETAILS) as IWASetup;
			if(objCompWASetup != null)
			{
				objCompWASetup.WASetupKey = p_iWASetupKey;
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL WASetup Component in InitView().");
			}

			if(result.IsSuccess)
			{
				string strTitle = ServerApplication.Strings.LoadLocalString("TITLEWASetpDetail", this);
				result += OpenModalWindow ( this.PageUrl, m_WIDTH, m_HEIGHT, strTitle );
			}
			
			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result += base.InitialLoad ();
			
			if(result.IsSuccess)
			{
				IWASetup objCompWASetup = CompList.GetByID(m_WASETUPDETAILS) as IWASetup;
				if(objCompWASetup != null)
				{
					// Clears the interim-average edit box on first display. Its enabled and
					// required state is driven separately by OnCheckChangeInterimAverage.
					result += Page.AddCommand ( new CmdSetControlValue ( GetDecoratedName ( m_INTERIMAVGEditBox ), NullDefault.StringDefault )); 
				
					if(result.IsSuccess)
					{
						result += BindWAAccountSchemesToGrid ();
					}
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL WASetup component in InitialLoad().");
				}
			}

			return result;
		}
		/// <summary>
		/// bIsValid starts at the default and only becomes true when every validation stage passes.
		/// The child applet is called only then, and only when the grid state is available.
		/// </summary>
		public override Result DefaultSaveRule()
		{
			Result result		= Result.Success;
			bool bIsValid = NullDefault.BoolDefault;

			IWASetup objWASetup = CompList.GetByID(m_WASETUPDETAILS) as IWASetup;
			if(objWASetup != null)
			{
				result += ValidateUserInputs (objWASetup, out bIsValid );
				if(result.IsSuccess)
				{
					if(bIsValid)
					{
						GridState gridAccountGrid = GetControlValueContaining(m_ACCOUNTGrid) as GridState;
						if(gridAccountGrid != null)
						{
							// Indexing row 0 is covered by ValidateWASetupGrid, which fails when a
							// non-null grid state has no selected row. Only the first selected
							// row's gcNodeSource is used, even if several rows are selected.
							objWASetup.NodeSource = Converter.CastToString(gridAccountGrid.SelectedRows[0].Cells[ "gcNodeSource" ].Value );
							result += CallChildApplet ( m_WINTERAVERAGESELECTSCHEMEApplet, new EventDelegate ( OnCloseWASetupSelectDetail ), objWASetup );
						}
					}
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL WASetup component in DefaultSaveRule().");
			}
			
			return result;
		}


		public Result OnCheckChangeInterimAverage(  )
		{
			Result result = Result.Success;
			// The cast requires the checkbox value to come back as a boxed bool; any other value
			// throws here.
			bool bIsChecked = (bool)base.GetControlValueContaining(GetDecoratedName(m_INTERIMAVGCheckBox));
			// Required and enabled both mirror the checkbox, so the interim value is demanded only
			// when it can be typed. Unchecking also empties the box.
			result += Page.AddCommand ( new CmdSetControlAttribute ( GetDecoratedName(m_INTERIMAVGEditBox), "Required", bIsChecked )); 
			result += Page.AddCommand ( new CmdSetControlAttribute ( GetDecoratedName(m_INTERIMAVGEditBox), "enabled", bIsChecked )); 
			if(!bIsChecked)
			{
				result += SetControlValueContaining(m_INTERIMAVGEditBox, NullDefault.StringDefault);
			}
			return result;
		}

		public Result OnClickWASetupFormulaPopup(  )
		{
			Result result = Result.Success;
			result += CallChildApplet ( m_WINTERAVERAGEFORMULAPOPUPApplet, new EventDelegate ( OnWASetupFormulaPopupClose ), m_WINTERAVERAGESETUPMoniker, m_EVTNAME, ServerApplication.Strings.LoadLocalString("FormulaPopup",this), 0, 0,0); 
			return result;
		}

		/// <summary>
		/// Acts only when the first argument reads "ChildSave"; it then closes this modal view and
		/// passes the same marker up. Any other value, or no arguments, leaves the window open.
		/// </summary>
		public Result OnCloseWASetupSelectDetail ( params object [ ] p_parameters )
		{
			Result result = Result.Success;
			if(p_parameters != null && p_parameters.Length > 0)
			{
				
				if(Converter.CastToString(p_parameters[0]).Equals("ChildSave"))
				{
					result += CloseModalView(true, "ChildSave");
				}
			}
			
			return result;
		}

		/// <summary>
		/// The popup's first argument must be a GridState. Other types, and an empty array, are
		/// ignored without error; a null array is reported. When the grid has no selected key, the
		/// existing formula stays unchanged.
		/// </summary>
		public Result OnWASetupFormulaPopupClose ( params object[] p_objSelectedFormula )
		{
			Result result = Result.Success;
			if(p_objSelectedFormula != null)
			{
				if (p_objSelectedFormula.Length > 0)
				{
					
					if(p_objSelectedFormula[0] is GridState)
					{
						GridState  objInputGrid = (GridState) p_objSelectedFormula[0];
						if (objInputGrid != null)
						{
							if(objInputGrid.SelectedKey != null)
							{
								int iFormulaKey = Converter.CastToInt(objInputGrid.SelectedKey);
								// The display name is read from the first selected row, while the
								// key comes from SelectedKey.
								string strFormulaName = Converter.CastToString(objInputGrid.SelectedRows[0].Cells[ "gcDispName" ].Value);
								IWASetup objWASetup = CompList.GetByID(m_WASETUPDETAILS) as IWASetup;
								if(objWASetup != null)
								{
									objWASetup.FormulaKey.HandlerKey = iFormulaKey ;
									objWASetup.FormulaKey.HandlerDisplayName = strFormulaName ;
								}
								else
								{
									result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Null WASetup component in CompList in OnWASetupFormulaPopupClose().");
								}
							}
						}
						else
						{
							result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Null Grid State in OnWASetupFormulaPopupClose().");
						}
					}
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Null Parameter object in OnWASetupFormulaPopupClose().");
			}
			return result;
		}
		#endregion Public Methods
		
		#region Private Methods


		/// <summary>
		/// Builds the table through LoadWAAccountSchemes and binds it only if that load succeeded.
		/// A missing grid control is reported with NULLGridState.
		/// </summary>
		private Result BindWAAccountSchemesToGrid()
		{
			Result result = Result.Success;
			DataTable dtWAAccountSchemes = new DataTable();
			result += LoadWAAccountSchemes(ref dtWAAccountSchemes); 

			if(result.IsSuccess)
			{
				Grid objAccountGrid = null;
				object objGrid = FindControl ( m_ACCOUNTGrid ); 
				
				if(objGrid != null)
				{
					// The direct cast throws if the found control is not a Grid.
					objAccountGrid = ( Grid )objGrid;
					result += objAccountGrid.AddData ( dtWAAccountSchemes);
				}
				else
				{
					result += new Result ( this, ResultCodesApplet.NULLGridState, ResultSeverity.Error, "Unable to find Account Grid in LoadWAAccountGrid()." );
				}
			}

			return result;
		}

		/// <summary>
		/// An empty control ID shows the localized text in an information message box. Any other ID
		/// attaches the text as a validation message on the decorated control. Both a failed
		/// resource read and a failed display add FAILEDOperation.
		/// </summary>
		private Result DisplayMessage ( string p_strMsgID , string p_strControlID )
		{
			Result result = Result.Success;
			string strMessage = NullDefault.StringDefault;
			result +=  ServerApplication.Strings.LoadLocalString (  ref strMessage, this, p_strMsgID ); 
			if(result.IsSuccess)
			{
				if(p_strControlID.Equals(NullDefault.StringDefault))
				{
					result += OpenMessageBox    ( strMessage, CmdShowMessageBox.MessageBoxType.Information ); 
				}
				else
				{
					result += Page.AddCommand ( new CmdSetValidationMsg ( GetDecoratedName(p_strControlID), strMessage ) );
				}
					
				if(!result.IsSuccess)
				{
					result += new Result ( this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Display Message failed in DisplayMessage()." );
				}
			}
			else
			{
				result += new Result ( this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Unable to read resource file in DisplayMessage()." );
			}
			
			return result;
		}

		/// <summary>
		/// Recursive walk up the branch chain. A setup whose BranchKey is above 1 adds its own node
		/// source and then recurses into its parent. A setup at or below 1 is treated as the top
		/// node and adds its children's node sources instead. Example: key 7 with BranchKey 4, and
		/// key 4 with BranchKey 1, adds the node source of 7, then the node sources of all children
		/// of 4. A fresh component is created at each level, and recursion depth equals the chain
		/// length.
		/// </summary>
		private Result LoadAreadyExistingNodeSources ( int p_iWASetupKey, ref ArrayList p_alWAAccountSchemes )
		{
			Result result = Result.Success;
			IWASetup objCompWASetup = this.NewComponent(m_WINTERAVERAGESETUPMoniker, this.CurrentUser) as IWASetup;
			if(objCompWASetup != null)
			{
				objCompWASetup.WASetupKey = p_iWASetupKey;
				result += objCompWASetup.LoadByKey ();
				//If WASetup already has a parent node then return the node source value
				if(result.IsSuccess)
				{
					if(objCompWASetup.BranchKey > 1)
					{
						p_alWAAccountSchemes.Add(objCompWASetup.NodeSource);
						result += LoadAreadyExistingNodeSources ( objCompWASetup.BranchKey, ref p_alWAAccountSchemes );
					}
					else
					{
						//At this point the WASetup does not have a parent node 
						//therefore this is the Topmost node and will not have node sources.
						//Instead load the child WASetups and get their node sources
						IWASetupCollection objCompWASetups = this.NewComponent(m_WINTERAVERAGESETUPSMoniker, this.CurrentUser) as IWASetupCollection;
						if(objCompWASetups != null)
						{
							string strOTHERNode = ServerApplication.Strings.LoadLocalString("OTHERNode", this);
							// Children are loaded with the localized "OTHERNode" string. If the
							// load fails, or returns no children, nothing is added.
							result += objCompWASetups.LoadChildWASetups(p_iWASetupKey, strOTHERNode);
							if(result.IsSuccess)
							{
								//Only retrieve the NodeSources if there are WASetups loaded
								//otherwise skip this step.
								if(objCompWASetups.Count > 0)
								{
									foreach(IWASetup objWASetup in objCompWASetups)
									{
										p_alWAAccountSchemes.Add(objWASetup.NodeSource);
									}
								}
							}
						}
						else
						{
							result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL WASetupCollection Component in LoadAreadyExistingNodeSources().");
						}
					}
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL WASetup Component in LoadAreadyExistingNodeSources().");
			}

			return result;
		}

		/// <summary>
		/// Collects the node sources already used, loads the full account-scheme list named by
		/// m_ACCOUNTWinterAverageSchemes, and removes every row whose gcNodeSource is in the used
		/// set. If any earlier step fails, the table is not loaded at all.
		/// </summary>
		private Result LoadWAAccountSchemes (ref DataTable p_dtWASetupAccount )
		{
			Result result = Result.Success;
			ArrayList alWAAccountSchemes = new ArrayList();
			IWASetup objCompWASetup = CompList.GetByID(m_WASETUPDETAILS) as IWASetup;
			if(objCompWASetup != null)
			{
				result += LoadAreadyExistingNodeSources ( objCompWASetup.WASetupKey, ref alWAAccountSchemes);
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL WASetup Component in LoadWAAccountGrid().");
			}

			if(result.IsSuccess)
			{
				IWASetupCollection objCompWASetups = this.NewComponent(m_WINTERAVERAGESETUPSMoniker, this.CurrentUser) as IWASetupCollection;
				if(objCompWASetups != null)
				{
					result += objCompWASetups.LoadWAAccountSchemes(m_ACCOUNTWinterAverageSchemes, ref p_dtWASetupAccount);
					if(result.IsSuccess)
					{
						for(int iRowCount = 0; iRowCount < alWAAccountSchemes.Count; iRowCount ++)
						{
							// Single quotes are doubled so the value stays one literal inside the
							// DataTable.Select filter; for example, A'B becomes 'A''B'.
							string strNodeSource = Convert.ToString(alWAAccountSchemes[iRowCount]).Replace("'", "''");
							DataRow[] matchRows = p_dtWASetupAccount.Select("gcNodeSource = '" + strNodeSource + "'");
							// Select returns a separate array, so removing rows while iterating it
							// is allowed. A node source listed twice simply matches nothing the
							// second time.
							foreach (DataRow rowToDelete in matchRows)
							{
								p_dtWASetupAccount.Rows.Remove(rowToDelete);
							}
						}
						// Commits the table's pending row states so the grid receives the
						// remaining rows as unchanged data.
						p_dtWASetupAccount.AcceptChanges();
					}
					else
					{
						result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "Unable to load Account List from the config file in LoadWAAccountSchemes().");
					}
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL WASetupCollection component in LoadWAAccountSchemes().");
				}
			}

			return result;
		}

		/// <summary>
		/// A blank or whitespace display name clears the formula key and leaves p_bIsValid false. A
		/// non-blank name is resolved through AppletUtilities. A returned key above 1 is accepted,
		/// and the stored name is replaced with the resolved one. Any other key puts the localized
		/// "InvalidFormulaName" message on m_FORMULAEditbox.
		/// </summary>
		private Result ValidateFormula( out bool p_bIsValid )
		{
			Result result = Result.Success;
			p_bIsValid = NullDefault.BoolDefault;

			IWASetup objWASetup = CompList.GetByID(m_WASETUPDETAILS) as IWASetup;
			if(objWASetup != null)
			{
				if(objWASetup.FormulaKey.HandlerDisplayName.Trim().Length > 0)
				{
					int iFormulaKey = NullDefault.IntDefault;
					string strFormulaName = NullDefault.StringDefault;
					AppletUtilities objAppletUtils = new AppletUtilities();
					result += objAppletUtils.ValidateFormula ( this.CurrentUser, m_WINTERAVERAGESETUPMoniker, m_EVTNAME, objWASetup.FormulaKey.HandlerDisplayName, out iFormulaKey, out strFormulaName );
					if(result.IsSuccess)
					{
						if(iFormulaKey > 1)
						{
							objWASetup.FormulaKey.HandlerKey = iFormulaKey;
							objWASetup.FormulaKey.HandlerDisplayName = strFormulaName;
							p_bIsValid = true;
						}
						else
						{
							result += Page.AddCommand (   new CmdSetValidationMsg ( m_FORMULAEditbox, ServerApplication.Strings.LoadLocalString("InvalidFormulaName",this) ) );
						}
					}
					else
					{
						result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Could not validate the formula name in OnFormulaChange().");
					}
				}
				else
				{
					result += objWASetup.FormulaKey.Clear();
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Null WASetup component in CompList in OnFormulaChange().");
			}
			return result;

		}

		/// <summary>
		/// Valid only when at least one of the twelve month flags is set. Otherwise a message box
		/// shows "MONTHNotSelected".
		/// </summary>
		private Result ValidateMonths ( IWASetup p_objWASetupDetail, out bool p_bIsValid )
		{
			Result result = Result.Success;
			p_bIsValid = NullDefault.BoolDefault;

			if(p_objWASetupDetail.UseJanAsWinterMonth 
				|| p_objWASetupDetail.UseFebAsWinterMonth 
				|| p_objWASetupDetail.UseMarchAsWinterMonth 
				|| p_objWASetupDetail.UseAprilAsWinterMonth 
				|| p_objWASetupDetail.UseMayAsWinterMonth 
				|| p_objWASetupDetail.UseJunAsWinterMonth 
				|| p_objWASetupDetail.UseJulyAsWinterMonth 
				|| p_objWASetupDetail.UseAugAsWinterMonth 
				|| p_objWASetupDetail.UseSepAsWinterMonth 
				|| p_objWASetupDetail.UseOctAsWinterMonth 
				|| p_objWASetupDetail.UseNovAsWinterMonth 
				|| p_objWASetupDetail.UseDecAsWinterMonth  )
			{
				p_bIsValid = true;
			}
			else
			{
				result += DisplayMessage ( "MONTHNotSelected", NullDefault.StringDefault );
			}

			return result;
		}

		/// <summary>
		/// Interim average takes precedence. If UseInterimAverage is set, the value must differ
		/// from NullDefault.DoubleDefault, even when class average or copy-from-previous is also
		/// set. Without interim, either of those two flags is enough. With none set,
		/// "PRIORITYNotSelected" is shown.
		/// </summary>
		private Result ValidatePriority ( IWASetup p_objWASetupDetail, out bool p_bIsValid )
		{
			Result result = Result.Success;
			p_bIsValid = NullDefault.BoolDefault;

			if(p_objWASetupDetail.UseInterimAverage)
			{
				if(p_objWASetupDetail.InterimAverage != NullDefault.DoubleDefault)
				{
					p_bIsValid = true;
				}
				else
				{
					result += DisplayMessage ( "NONZero", NullDefault.StringDefault );
				}
			}
			else if(p_objWASetupDetail.UseClassAverage || p_objWASetupDetail.CopyFromPreviousAccount)
			{
				p_bIsValid = true;
			}
			else
			{
				result += DisplayMessage ( "PRIORITYNotSelected", NullDefault.StringDefault );
			}

			return result;
		}

		/// <summary>
		/// Stages run in the order grid, priority, months. Each stage runs only if the previous one
		/// set the flag, and each overwrites p_bIsValid, so the final value is that of the last
		/// stage run. Months are also skipped once the accumulated Result has failed.
		/// </summary>
		private Result ValidateUserInputs ( IWASetup p_objWASetupDetail, out bool p_bIsValid )
		{
			Result result = Result.Success;
			p_bIsValid = NullDefault.BoolDefault;

			result += ValidateWASetupGrid(out p_bIsValid);
			if(p_bIsValid)
			{
				result += ValidatePriority( p_objWASetupDetail, out p_bIsValid);
			}

			//Grid must be validated before user inputs can be validated.
			if(result.IsSuccess)
			{
				if(p_bIsValid)
				{
					result += ValidateMonths (p_objWASetupDetail, out p_bIsValid);
				}
			}
			return result;
		}

		/// <summary>
		/// A null grid state counts as valid here. Only a non-null state with zero selected rows
		/// fails and shows "ROWNotSelectedInGrid". DefaultSaveRule separately skips the child call
		/// when the state is null.
		/// </summary>
		private Result ValidateWASetupGrid ( out bool p_bIsValid )
		{
			Result result = Result.Success;
			p_bIsValid = NullDefault.BoolDefault;
			GridState stateAccountGrid = GetControlValueContaining(m_ACCOUNTGrid) as GridState;
			if(stateAccountGrid != null && stateAccountGrid.SelectedRows.Count == 0)
			{
				result += DisplayMessage ( "ROWNotSelectedInGrid", NullDefault.StringDefault );
			}
			else
			{				
				p_bIsValid = true;
			}


			return result;
		}
		#endregion Private Methods
		
	}
}
