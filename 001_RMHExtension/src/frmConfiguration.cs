/*
 * Provides the settings window for the POS extension. It loads saved values from
 * ConfigurationHelper into the form's controls. It lets the user lock an API key against the
 * loyalty service, test both the service and the store database, pick tender codes and gift card
 * SKUs, and save. On Save, a blank settings XML is written and then refilled by
 * SaveConfigurationOnStore, and the same values go into a per-store table in the database. The
 * lock, test and save paths share _serviceUrls, _lorlaVelAccessApiKey and _lorlaVelTenders, and
 * most network calls block the UI thread through AsyncHelper.RunSync. A separate button patches
 * the host executable's config file with assembly binding redirects.
 */
using lorlaVel.Connectors;
using lorlaVel.Connectors.Grid;
using lorlaVel.Connectors.Grid.Common.DM;
using lorlaVel.Utilities;
using Newtonsoft.Json.Linq;
using RMHExtension.Helpers;
using RetailHero.POS.Core.Shared.Contracts.Models;
using RetailHero.POS.Core.Shared.Contracts.ViewModels;
using RetailHero.POS.Core.Shared.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace RMHExtension
{
	/// <summary>
	/// The controls are the form's working state. Save and the test paths read their values
	/// straight from the text boxes and combo boxes rather than from copies in fields.
	/// </summary>
	public class frmConfiguration : Form
	{
		/// <summary>
		/// Resolved in the constructor only when the service is registered, otherwise it stays
		/// null. SaveConfiguration reads the store id from its tender entries.
		/// </summary>
		private ITransaction _transaction { get; set; }

		/// <summary>
		/// Resolved in the constructor the same way as _transaction, and left null when
		/// ITransactionViewModel is not registered.
		/// </summary>
		private ITransactionViewModel _transactionViewModel { get; set; }

		/// <summary>
		/// One static client is shared by every instance and every call in this form: service URL
		/// lookup, KeyDispenser and each GridService.
		/// </summary>
		private static readonly HttpClient _httpClient = new HttpClient();

		/// <summary>
		/// Starts as the stored ACCESS_KEY and is replaced whenever a key request returns a
		/// non-empty value. GridService calls authenticate with it, the test paths require it to be
		/// non-blank, and SaveConfigurationOnStore writes it encrypted.
		/// </summary>
		private string _lorlaVelAccessApiKey = string.Empty;

		private ConfigurationHelper _configurationHelper = ConfigurationHelper.Instance;

		private ServiceProvider _serviceProvider = ServiceProvider.Instance;

		/// <summary>
		/// Set in Load to true only when data source, database name, user id and password are all
		/// non-empty in the saved configuration.
		/// </summary>
		private bool _isRMHDataAccessSettings;

		/// <summary>
		/// Assigned only by GetAccessKey. SaveConfigurationOnStore publishes it to ServiceURLHelper
		/// when it is not null.
		/// </summary>
		private ServiceUrls _serviceUrls;

		/// <summary>
		/// Template for SQL Server authentication. With data source "srv", database "db", user "u"
		/// and password "p", string.Format gives "Data Source=srv;Initial Catalog=db;User
		/// ID=u;Password=p".
		/// </summary>
		private string _connectionStr = "Data Source={0};Initial Catalog={1};User ID={2};Password={3}";

		/// <summary>
		/// The full tender list from the last successful fetch. It stays empty until
		/// GetLorlavelTenderCode completes, and while it is empty ConfirmTenderCodes skips its
		/// checks.
		/// </summary>
		private List<Tender> _lorlaVelTenders = new List<Tender>();

		/// <summary>
		/// Disposed in Dispose when it is not null.
		/// </summary>
		private IContainer components;

		private Label lblDBName;

		private Label lblCustomSnippetURL;

		private Label lblFindCustomerUrl;

		private Label domainUrlErrorMsg;

		private TextBox txtSnippetURL;

		private Label domainlbl;

		private TextBox txtPassword;

		private Label label3;

		private TextBox txtUserId;

		private Label label2;

		private Label lblDataSource;

		private TextBox txtDBDataSource;

		private Label lblUnableSaveConfig;

		private Button btnCancel;

		private Button btnUpdateRMHConfig;

		private TextBox domainUrltxt;

		private GroupBox groupBox_lorlaVel_Cred;

		private Label lblGiftCardCode;

		private Label label4;

		private Label lblAccessKeyError;

		private TextBox txtApiKey;

		private Label label1;

		private Label lblLoyaltyengine;

		private TextBox txtLoginDomain;

		private TextBox txtDBName;

		private Button btnAddConfiguration;

		private GroupBox gbSnippetURLs;

		private GroupBox groupBox_RMH_DataCon;

		private Button lorlaVelServiceUrlBtn;

		private Button testDatabaseConBtn;

		private Label astricklbl;

		private Label label5;

		private Label label10;

		private Label label9;

		private Label label8;

		private Label label7;

		/// <summary>
		/// The button's Text is the only in-form record of the enable state. "Disable lorlaVel"
		/// means enabled, and SaveConfigurationOnStore and lorlaVelServiceUrlBtn_Click both compare
		/// against these exact strings.
		/// </summary>
		private Button enableDisableBtn;

		private ComboBox cmbGiftCardTenderCode;

		private ComboBox cmbLoyaltytenderCode;

		/// <summary>
		/// Shows "Pass" or "Fail" for the loyalty service. Load sets it from the saved flag, and
		/// the lock and test buttons update it.
		/// </summary>
		private Label lblConnectionName;

		private Label lblConnection;

		private Button btnTestbLoyalConnection;

		private Button lockBtn;

		/// <summary>
		/// Database counterpart of lblConnectionName. Load sets it from the saved flag, and
		/// testDatabaseConBtn_Click updates it.
		/// </summary>
		private Label lblDatabaseConnName;

		private Label lbldatabaseConn;

		private Label label6;

		private Label lblVersion;

		private Label lblAuthentication;

		/// <summary>
		/// Item 0 is "Windows Authentication" and item 1 is "SQL Server Authentication". Every
		/// connection string in this form branches on the exact text of item 0.
		/// </summary>
		private ComboBox authenticationComboBox;

		private GroupBox giftCardGroupBox;

		private Label label12;

		private TextBox loadGiftCardItemTxt;

		private Button removeLoadGiftCardItemBtn;

		private Button addLoadGiftCardItemBtn;

		/// <summary>
		/// Each item is one SKU. GetGiftCardSkus joins them with commas for the file and the
		/// database.
		/// </summary>
		private ListBox loadGiftCardListBox;

		private Label label11;

		/// <summary>
		/// Services are looked up only after IsRegistered confirms them, so a missing registration
		/// leaves the field null instead of throwing here.
		/// </summary>
		public frmConfiguration()
		{
			InitializeComponent();
			if (_serviceProvider.IsRegistered(typeof(ITransaction)))
			{
				_transaction = (ITransaction)_serviceProvider.GetService(typeof(ITransaction));
			}
			if (_serviceProvider.IsRegistered(typeof(ITransactionViewModel)))
			{
				_transactionViewModel = (ITransactionViewModel)_serviceProvider.GetService(typeof(ITransactionViewModel));
			}
		}

		/// <summary>
		/// Runs as async void. Fields and controls are filled first, then the tender fetch may
		/// await, and the TextChanged handlers are attached last. That order means setting Text
		/// during loading never fires them. Any exception after the await is handled only by the
		/// try block around the fetch.
		/// </summary>
		private async void frmConfiguration_Load(object sender, EventArgs e)
		{
			// Delays are in milliseconds: the tip appears after 0.3 seconds and stays for 10
			// seconds.
			new ToolTip
			{
				AutoPopDelay = 10000,
				InitialDelay = 300,
				ReshowDelay = 300
			}.SetToolTip(btnUpdateRMHConfig, "Adds the assembly binding redirects that lorlaVel DLLs need to load inside RMH POS.\n\nHow to use:\n  1. Click this button once after installing or updating the lorlaVel extension.\n  2. Restart RMH POS.\n\nWhat it patches: RetailHero.POS.App.exe.config — adds <bindingRedirect> entries for\nSystem.Text.Json, Microsoft.Bcl.AsyncInterfaces, and System.Text.Encodings.Web\nso the CLR accepts our DLL versions without a version-mismatch error.");
			// Replaces the designer's placeholder version text with the executing assembly's
			// version.
			GetVersion();
			// InitializeComponent leaves these error labels visible with placeholder text, so they
			// are hidden before the form is shown.
			domainUrlErrorMsg.Visible = false;
			lblUnableSaveConfig.Visible = false;
			txtLoginDomain.Text = _configurationHelper.LOGIN_DOMAIN;
			// The access key goes into a field, not a control, so no box on the form shows it.
			_lorlaVelAccessApiKey = _configurationHelper.ACCESS_KEY;
			txtApiKey.Text = _configurationHelper.API_KEY;
			txtDBDataSource.Text = _configurationHelper.DATASOURCE;
			txtDBName.Text = _configurationHelper.DBNAME;
			txtUserId.Text = _configurationHelper.USERID;
			txtPassword.Text = _configurationHelper.PASSWORD;
			txtSnippetURL.Text = _configurationHelper.SNIPPETURL;
			domainUrltxt.Text = _configurationHelper.DOMAINURL;
			// Index 0 is Windows authentication. Setting the index fires
			// authenticationComboBox_SelectedIndexChanged, so a stored true makes the user id and
			// password boxes read-only from the start.
			authenticationComboBox.SelectedIndex = (_configurationHelper.IS_WINDOWS_AUTH ? 0 : 1);
			authenticationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			// These labels show the flags written by the last Save, not a live test. Nothing is
			// contacted at this point.
			if (_configurationHelper.IS_Test_LorlaVel_Connection)
			{
				lblConnectionName.Text = "Pass";
				lblConnectionName.ForeColor = Color.Green;
			}
			else
			{
				lblConnectionName.Text = "Fail";
				lblConnectionName.ForeColor = Color.Red;
			}
			if (_configurationHelper.IS_Test_Database_Connection)
			{
				lblDatabaseConnName.Text = "Pass";
				lblDatabaseConnName.ForeColor = Color.Green;
			}
			else
			{
				lblDatabaseConnName.Text = "Fail";
				lblDatabaseConnName.ForeColor = Color.Red;
			}
			// The flag and the closing handler are set before the tender fetch awaits, so a window
			// closed while it waits still clears the flag.
			SnippetServiceHelper.IsbLoyalSnippetOpen = true;
			base.FormClosing += frmConfiguration_FormClosing;
			// Tenders are fetched only when both a login domain and a stored access key exist.
			// Otherwise the combo boxes keep their designer state.
			if (!string.IsNullOrEmpty(txtLoginDomain.Text) && !string.IsNullOrEmpty(_lorlaVelAccessApiKey))
			{
				try
				{
					// An empty Domain URL box falls back to the fixed default. The test, lock and
					// silent-test paths use the same fallback.
					string serviceDomainUrl = ((!string.IsNullOrEmpty(domainUrltxt.Text)) ? domainUrltxt.Text : "https://domain.lorlavel.com");
					ServiceUrls serviceUrls = GetServiceUrls(txtLoginDomain.Text, serviceDomainUrl);
					await GetLorlavelTenderCode(serviceUrls);
				}
				catch (Exception ex)
				{
					// A fetch failure is shown and logged, then loading continues with the gift
					// card SKUs and the enable button.
					ShowException(ex);
					ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration frmConfiguration_Load FAILURE ***");
				}
			}
			else
			{
				// InitializeComponent adds no items to these combo boxes, so on a fresh form both
				// counts are zero and only the drop-down style changes.
				if (cmbLoyaltytenderCode.Items.Count > 0)
				{
					cmbLoyaltytenderCode.SelectedIndex = 0;
				}
				if (cmbGiftCardTenderCode.Items.Count > 0)
				{
					cmbGiftCardTenderCode.SelectedIndex = 0;
				}
				cmbLoyaltytenderCode.DropDownStyle = ComboBoxStyle.DropDownList;
				cmbGiftCardTenderCode.DropDownStyle = ComboBoxStyle.DropDownList;
			}
			// A null or empty list adds nothing.
			LoadGiftCardItems(_configurationHelper.GIFTCARDSKUS);
			// The four settings are checked individually, so a single empty value makes this
			// false.
			_isRMHDataAccessSettings = !(string.IsNullOrEmpty(_configurationHelper.DATASOURCE) || string.IsNullOrEmpty(_configurationHelper.DBNAME) || string.IsNullOrEmpty(_configurationHelper.USERID) || string.IsNullOrEmpty(_configurationHelper.PASSWORD));
			// Only the exact lowercase string "true" counts as enabled. A stored "True" or an
			// empty value shows the red "Enable lorlaVel" button.
			if (!string.IsNullOrEmpty(_configurationHelper.ENABLE_lorlaVel) && _configurationHelper.ENABLE_lorlaVel == "true")
			{
				enableDisableBtn.Text = "Disable lorlaVel";
				enableDisableBtn.BackColor = btnCancel.BackColor;
			}
			else
			{
				enableDisableBtn.Text = "Enable lorlaVel";
				enableDisableBtn.BackColor = Color.Red;
			}
			// The two empty handlers are attached alongside the four that recolour boxes, so all
			// six fire on typing.
			txtLoginDomain.TextChanged += FrmConfiguration_txtLoginDomain;
			txtApiKey.TextChanged += FrmConfiguration_txtApiKey;
			txtDBDataSource.TextChanged += FrmConfiguration_txtDBDataSource;
			txtDBName.TextChanged += FrmConfiguration_txtDBName;
			txtUserId.TextChanged += FrmConfiguration_txtUserId;
			txtPassword.TextChanged += FrmConfiguration_txtPassword;
		}

		/// <summary>
		/// Returns true to let Save go ahead. A code is flagged only when it is non-blank, the
		/// tender list has been fetched, and no tender has that code. The comparison ignores case,
		/// so "loy1" matches a tender coded "LOY1". When problems are found, Yes on the dialog
		/// means true.
		/// </summary>
		private bool ConfirmTenderCodes()
		{
			try
			{
				List<string> problems = new List<string>();

				// SelectedValue is null when nothing is selected, which gives a null code that is
				// then skipped.
				string loyaltyCode = cmbLoyaltytenderCode.SelectedValue?.ToString();
				if (!string.IsNullOrWhiteSpace(loyaltyCode) && _lorlaVelTenders.Count > 0 && !_lorlaVelTenders.Any((Tender t) => string.Equals(t.Code, loyaltyCode, StringComparison.OrdinalIgnoreCase)))
				{
					problems.Add("Loyalty Tender Code '" + loyaltyCode + "' is not a tender lorlaVel knows about.");
				}
				string giftCardCode = cmbGiftCardTenderCode.SelectedValue?.ToString();
				if (!string.IsNullOrWhiteSpace(giftCardCode) && _lorlaVelTenders.Count > 0 && !_lorlaVelTenders.Any((Tender t) => string.Equals(t.Code, giftCardCode, StringComparison.OrdinalIgnoreCase)))
				{
					problems.Add("Gift Card Tender Code '" + giftCardCode + "' is not a tender lorlaVel knows about.");
				}
				if (problems.Count == 0)
				{
					return true;
				}
				// Problems are listed one per line, followed by a blank line and the question.
				return MessageBox.Show(string.Join(Environment.NewLine, problems) + Environment.NewLine + Environment.NewLine + "Tendering with a code lorlaVel does not recognise will fail at the till." + Environment.NewLine + "Save anyway?", "lorlaVel - check tender codes", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes;
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration ConfirmTenderCodes FAILURE ***");
				// A failure inside the check is logged and treated as approval, so it never blocks
				// a save.
				return true;
			}
		}

		/// <summary>
		/// Acts only while txtLoginDomain has text. It copies domainUrltxt's current BackColor onto
		/// the password box. The user id, database name and data source handlers below follow the
		/// same pattern for their own boxes.
		/// </summary>
		private void FrmConfiguration_txtPassword(object sender, EventArgs e)
		{
			try
			{
				if (!string.IsNullOrEmpty(txtLoginDomain.Text))
				{
					txtPassword.BackColor = domainUrltxt.BackColor;
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration FrmConfiguration_txtPassword FAILURE ***");
			}
		}

		/// <summary>
		/// Same rule as the password handler, applied to txtUserId.
		/// </summary>
		private void FrmConfiguration_txtUserId(object sender, EventArgs e)
		{
			try
			{
				if (!string.IsNullOrEmpty(txtLoginDomain.Text))
				{
					txtUserId.BackColor = domainUrltxt.BackColor;
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration FrmConfiguration_txtUserId FAILURE ***");
			}
		}

		/// <summary>
		/// Same rule as the password handler, applied to txtDBName.
		/// </summary>
		private void FrmConfiguration_txtDBName(object sender, EventArgs e)
		{
			try
			{
				if (!string.IsNullOrEmpty(txtLoginDomain.Text))
				{
					txtDBName.BackColor = domainUrltxt.BackColor;
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration FrmConfiguration_txtDBName FAILURE ***");
			}
		}

		/// <summary>
		/// Same rule as the password handler, applied to txtDBDataSource.
		/// </summary>
		private void FrmConfiguration_txtDBDataSource(object sender, EventArgs e)
		{
			try
			{
				if (!string.IsNullOrEmpty(txtLoginDomain.Text))
				{
					txtDBDataSource.BackColor = domainUrltxt.BackColor;
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration FrmConfiguration_txtDBDataSource FAILURE ***");
			}
		}

		/// <summary>
		/// Attached in Load, but it has no body, so typing in the login domain box has no effect
		/// here.
		/// </summary>
		private void FrmConfiguration_txtLoginDomain(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Attached in Load with no body, like the login domain handler.
		/// </summary>
		private void FrmConfiguration_txtApiKey(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Runs on every close path, including the window's close box, so the flag set in Load is
		/// cleared even without Cancel.
		/// </summary>
		private void frmConfiguration_FormClosing(object sender, FormClosingEventArgs e)
		{
			SnippetServiceHelper.IsbLoyalSnippetOpen = false;
		}

		/// <summary>
		/// Path.ChangeExtension replaces the final extension. For C:\POS\App.exe this gives
		/// C:\POS\App.exe.config, the host's own config file.
		/// </summary>
		private void btnUpdateRMHConfig_Click(object sender, EventArgs e)
		{
			try
			{
				string configPath = Path.ChangeExtension(Application.ExecutablePath, ".exe.config");
				// With no config file, nothing is created or written.
				if (!File.Exists(configPath))
				{
					MessageBox.Show("Could not find RMH config file at:\n" + configPath, "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				UpdateRMHConfig(configPath);
				// Shown only when UpdateRMHConfig returned without throwing. Any load or save
				// error goes to the catch below.
				MessageBox.Show("RMH config updated successfully.", "Success", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (Exception ex)
			{
				ShowException(ex);
				ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration btnUpdateRMHConfig_Click FAILURE ***");
			}
		}

		/// <summary>
		/// Merges ten binding redirects into the host config. An entry that already exists for an
		/// assembly name is updated in place, otherwise a new one is appended. Running it twice
		/// leaves one entry per assembly with the same values.
		/// </summary>
		private void UpdateRMHConfig(string configPath)
		{
			// The DLL is looked up relative to the config file's folder, which is the host's
			// install folder.
			string newtonsoftJsonPath = Path.Combine(Path.GetDirectoryName(configPath), "Extensions\\lorlaVel\\Newtonsoft.Json.dll");
			// Used when the DLL is missing or its version cannot be read.
			string newtonsoftJsonVersion = "13.0.0.0";
			if (File.Exists(newtonsoftJsonPath))
			{
				try
				{
					newtonsoftJsonVersion = AssemblyName.GetAssemblyName(newtonsoftJsonPath).Version.ToString();
				}
				catch
				{
				}
			}
			(string Name, string Token, string OldVersion, string NewVersion, string CodeBase)[] bindingRedirects = new(string, string, string, string, string)[10]
			{
				("Newtonsoft.Json", "30ad4fe6b2a6aeed", "0.0.0.0-" + newtonsoftJsonVersion, newtonsoftJsonVersion, "Extensions/lorlaVel/Newtonsoft.Json.dll"),
				("System.Net.Http.Formatting", "31bf3856ad364e35", "0.0.0.0-6.0.0.0", "6.0.0.0", null),
				("System.ComponentModel.Annotations", "b03f5f7f11d50a3a", "0.0.0.0-4.2.1.0", "4.2.1.0", null),
				("System.Runtime.CompilerServices.Unsafe", "b03f5f7f11d50a3a", "0.0.0.0-6.0.0.0", "6.0.0.0", null),
				("System.Text.Json", "cc7b13ffcd2ddd51", "0.0.0.0-9.0.0.12", "9.0.0.12", null),
				("System.Memory", "cc7b13ffcd2ddd51", "0.0.0.0-4.0.1.2", "4.0.1.2", null),
				("System.Buffers", "cc7b13ffcd2ddd51", "0.0.0.0-4.0.3.0", "4.0.3.0", null),
				("Microsoft.Bcl.AsyncInterfaces", "cc7b13ffcd2ddd51", "0.0.0.0-9.0.0.12", "9.0.0.12", null),
				("System.Text.Encodings.Web", "cc7b13ffcd2ddd51", "0.0.0.0-9.0.0.12", "9.0.0.12", null),
				("Microsoft.Extensions.DependencyInjection.Abstractions", "adb9793829ddae60", "0.0.0.0-9.0.0.6", "9.0.0.6", null)
			};
			// The whole existing config is loaded and edited in memory. Nothing is written until
			// Save at the end.
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(configPath);
			XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
			// assemblyBinding and its children live in this namespace, so every XPath below needs
			// the asm prefix to match them.
			xmlNamespaceManager.AddNamespace("asm", "urn:schemas-microsoft-com:asm.v1");
			// The runtime element has no namespace and is queried without a prefix. When it is
			// missing, it is created under the root element.
			XmlNode runtime = xmlDocument.SelectSingleNode("configuration/runtime");
			if (runtime == null)
			{
				runtime = xmlDocument.CreateElement("runtime");
				xmlDocument.DocumentElement.AppendChild(runtime);
			}
			// Only the first assemblyBinding under runtime is read or extended.
			XmlNode assemblyBinding = runtime.SelectSingleNode("asm:assemblyBinding", xmlNamespaceManager);
			if (assemblyBinding == null)
			{
				// The element is created in the asm namespace so that the prefixed queries below,
				// and the runtime, recognise it.
				assemblyBinding = xmlDocument.CreateElement("assemblyBinding", "urn:schemas-microsoft-com:asm.v1");
				runtime.AppendChild(assemblyBinding);
			}
			// Each tuple gives name, public key token, old range, new version and an optional
			// codeBase path.
			foreach (var (name, publicKeyToken, oldVersion, newVersion, codeBaseHref) in bindingRedirects)
			{
				// An existing entry is matched by assembly name only. Its public key token and
				// culture are neither compared nor changed.
				XmlNode existingDependentAssembly = assemblyBinding.SelectSingleNode("asm:dependentAssembly[asm:assemblyIdentity/@name='" + name + "']", xmlNamespaceManager);
				if (existingDependentAssembly != null)
				{
					XmlElement bindingRedirect = (XmlElement)existingDependentAssembly.SelectSingleNode("asm:bindingRedirect", xmlNamespaceManager);
					// An existing entry without a bindingRedirect child does not get one added.
					// Only its codeBase is handled below.
					if (bindingRedirect != null)
					{
						bindingRedirect.SetAttribute("oldVersion", oldVersion);
						bindingRedirect.SetAttribute("newVersion", newVersion);
					}
					// Only the Newtonsoft.Json entry carries a codeBase, pointing the runtime at
					// the copy under Extensions/lorlaVel.
					if (codeBaseHref != null)
					{
						XmlElement codeBase = (XmlElement)existingDependentAssembly.SelectSingleNode("asm:codeBase", xmlNamespaceManager);
						if (codeBase != null)
						{
							codeBase.SetAttribute("version", newVersion);
							codeBase.SetAttribute("href", codeBaseHref);
						}
						else
						{
							XmlElement newCodeBase = xmlDocument.CreateElement("codeBase", "urn:schemas-microsoft-com:asm.v1");
							newCodeBase.SetAttribute("version", newVersion);
							newCodeBase.SetAttribute("href", codeBaseHref);
							existingDependentAssembly.AppendChild(newCodeBase);
						}
					}
					// Skips the creation code, so an existing entry is never duplicated.
					continue;
				}
				// A new entry gets an identity with culture "neutral", a binding redirect, and a
				// codeBase only when the tuple has a path.
				XmlElement dependentAssembly = xmlDocument.CreateElement("dependentAssembly", "urn:schemas-microsoft-com:asm.v1");
				XmlElement assemblyIdentity = xmlDocument.CreateElement("assemblyIdentity", "urn:schemas-microsoft-com:asm.v1");
				assemblyIdentity.SetAttribute("name", name);
				assemblyIdentity.SetAttribute("publicKeyToken", publicKeyToken);
				assemblyIdentity.SetAttribute("culture", "neutral");
				dependentAssembly.AppendChild(assemblyIdentity);
				XmlElement newBindingRedirect = xmlDocument.CreateElement("bindingRedirect", "urn:schemas-microsoft-com:asm.v1");
				newBindingRedirect.SetAttribute("oldVersion", oldVersion);
				newBindingRedirect.SetAttribute("newVersion", newVersion);
				dependentAssembly.AppendChild(newBindingRedirect);
				if (codeBaseHref != null)
				{
					XmlElement newCodeBase = xmlDocument.CreateElement("codeBase", "urn:schemas-microsoft-com:asm.v1");
					newCodeBase.SetAttribute("version", newVersion);
					newCodeBase.SetAttribute("href", codeBaseHref);
					dependentAssembly.AppendChild(newCodeBase);
				}
				// New entries go at the end of assemblyBinding, after any existing ones.
				assemblyBinding.AppendChild(dependentAssembly);
			}
			// Overwrites the config in place. The host reads binding redirects only at startup,
			// which is why the tooltip asks for a restart.
			xmlDocument.Save(configPath);
		}

		/// <summary>
		/// Clears the flag directly before closing, and FormClosing clears it again.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			SnippetServiceHelper.IsbLoyalSnippetOpen = false;
			Close();
		}

		/// <summary>
		/// Save order: URL validation, tender check, a blank settings file, the table, the saved
		/// values, a reload, the tender setup, then close. Any step that returns false or throws
		/// before the file is written leaves the existing file untouched.
		/// </summary>
		private void btnAddConfiguration_Click(object sender, EventArgs e)
		{
			try
			{
				if (!ValidateTextboxes() || !ConfirmTenderCodes())
				{
					return;
				}
				// The file is rewritten blank here. Values that SaveConfigurationOnStore writes
				// only conditionally, such as SNIPPET_URL and DomainUrl, stay empty when their
				// boxes are empty.
				if (CreateConnectorSettingFile())
				{
					// The return value is not checked. A failure here is only logged, and the
					// database step in SaveConfiguration then reports its own error.
					CreateConfigurationDB();
					// The result is not checked, so the form closes even when the database write
					// failed after the file was saved.
					SaveConfiguration();
					// The reload comes before EnsureLorlaVelTenders and Close, so anything that
					// reads ConfigurationHelper afterwards sees the file just saved.
					ConfigurationHelper.Reload();
					new CustomSettingHelper().EnsureLorlaVelTenders();
					Close();
				}
			}
			catch (Exception ex)
			{
				// On an exception the form stays open with the user's input intact.
				ShowException(ex);
				ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration btnAddConfiguration_Click FAILURE ***");
			}
			// Runs after success, after a failed file write and after an exception. It is not
			// reached when validation or the tender check returns early.
			ConfigurationHelper.Reload();
		}

		/// <summary>
		/// Uses the exception's own message first and the inner exception's message second. When
		/// both are empty, no box appears.
		/// </summary>
		private static void ShowException(Exception ex)
		{
			string message = ((!string.IsNullOrEmpty(ex.Message)) ? ex.Message : ((ex.InnerException != null) ? ex.InnerException.Message : string.Empty));
			if (!string.IsNullOrEmpty(message))
			{
				MessageBox.Show(message);
			}
		}

		/// <summary>
		/// Returns true once the blank file is saved, and false after showing any exception. The
		/// document is built in a StringWriter and parsed into an XmlDocument before saving. The
		/// settings folder under the machine-wide application data folder is created when it is
		/// missing.
		/// </summary>
		public bool CreateConnectorSettingFile()
		{
			bool result = false;
			try
			{
				string folderName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "lorlaVel\\Settings");
				if (!Directory.Exists(folderName))
				{
					Directory.CreateDirectory(folderName);
				}
				StringWriter stringWriter = new StringWriter();
				XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter)
				{
					Formatting = Formatting.Indented
				};
				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("LorlaVelConfiguration");
				xmlWriter.WriteElementString("SNIPPET_URL", string.Empty);
				xmlWriter.WriteElementString("LOGIN_DOMAIN", string.Empty);
				xmlWriter.WriteElementString("ACCESS_KEY", string.Empty);
				xmlWriter.WriteElementString("API_KEY", string.Empty);
				xmlWriter.WriteElementString("DATABASE_CONNECTION_STR", string.Empty);
				xmlWriter.WriteElementString("DATASOURCE", string.Empty);
				xmlWriter.WriteElementString("DBNAME", string.Empty);
				xmlWriter.WriteElementString("USERID", string.Empty);
				xmlWriter.WriteElementString("PASSWORD", string.Empty);
				xmlWriter.WriteElementString("LoyaltyTenderCode", string.Empty);
				xmlWriter.WriteElementString("GiftCardTenderCode", string.Empty);
				xmlWriter.WriteElementString("GiftCardSkus", string.Empty);
				// Written as "false", so a file abandoned at this stage reads as disabled.
				xmlWriter.WriteElementString("EnablebLoyal", "false");
				xmlWriter.WriteElementString("DomainUrl", string.Empty);
				xmlWriter.WriteElementString("IsWindowsAuthentication", "false");
				xmlWriter.WriteElementString("ISTestLorlaVelConnection", "false");
				xmlWriter.WriteElementString("ISTestDatabaseConnection", "false");
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.LoadXml(stringWriter.ToString());
				// Replaces any existing file with this name. SaveConfigurationOnStore later loads
				// the same path.
				xmlDocument.Save($"{folderName}\\POSConnectorSettings-V-3.5.1.xml");
				result = true;
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
			return result;
		}

		/// <summary>
		/// A call with no arguments binds to this overload instead of the one with the optional
		/// parameter, because C# prefers the candidate that needs no default filled in. Any
		/// exception shows a fixed "unavailable" message and returns an empty string.
		/// </summary>
		private string CreatebLoyalAccessKey()
		{
			try
			{
				domainUrlErrorMsg.Text = string.Empty;
				// RunSync blocks the calling UI thread until the key request finishes.
				string accessKey = AsyncHelper.RunSync<string>(() => GetAccessKey());
				if (!string.IsNullOrEmpty(accessKey))
				{
					_lorlaVelAccessApiKey = accessKey;
					return accessKey;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("lorlaVel Service Unavailable.");
				ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration btnAddConfiguration_Click FAILURE ***");
			}
			return string.Empty;
		}

		/// <summary>
		/// Resolves service URLs from the login domain and Domain URL box, then asks KeyDispenser
		/// for a key using the stored CONNECTOR_KEY and the API key box. No URLs, or any exception,
		/// gives an empty string. An ApiException is shown only when it carries a Code.
		/// </summary>
		private async Task<string> GetAccessKey()
		{
			try
			{
				// Service URLs are resolved through the Domain URL box, as in the test and lock
				// paths. They are also kept in _serviceUrls, which SaveConfigurationOnStore then
				// hands to ServiceURLHelper.
				_serviceUrls = GetServiceURL(txtLoginDomain.Text);
				if (_serviceUrls != null)
				{
					KeyDispenser keyDispenser = new KeyDispenser(_httpClient, txtLoginDomain.Text, _serviceUrls.GridApiUrl);
					// Cleared before the request, so an old error does not remain beside a new
					// attempt.
					lblAccessKeyError.Text = string.Empty;
					return await keyDispenser.GetAccessKeyAsync(_configurationHelper.CONNECTOR_KEY, txtApiKey.Text);
				}
				else
				{
					return string.Empty;
				}
			}
			catch (ApiException ex)
			{
				if (ex != null && !string.IsNullOrEmpty(ex.Code))
				{
					MessageBox.Show(ex.Message);
					ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration GetAccessKey FAILURE ***");
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration GetAccessKey FAILURE ***");
				if (ex.InnerException != null)
				{
					MessageBox.Show(ex.InnerException.Message);
					ReportLogHelper.Logger.LogError($"**** FAILURE: GetAccessKey InnerException Exception Error={ex.InnerException.Message}");
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Passes the Domain URL box as it stands, with no default when it is empty, unlike
		/// GetServiceUrls' callers. Any failure returns null.
		/// </summary>
		private ServiceUrls GetServiceURL(string loginDomain)
		{
			try
			{
				return AsyncHelper.RunSync<ServiceUrls>(() => lorlaVelService.GetServiceUrlsAsync(_httpClient, loginDomain, domainUrltxt.Text));
			}
			catch (ApiException ex)
			{
				if (ex != null && !string.IsNullOrEmpty(ex.Code))
				{
					MessageBox.Show(ex.Message);
					ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration GetServiceURL FAILURE ***");
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration GetServiceURL FAILURE ***");
				if (ex.InnerException != null)
				{
					MessageBox.Show(ex.InnerException.Message);
				}
			}
			return null;
		}

		/// <summary>
		/// Empty URL boxes pass. Both checks always run, so both boxes can turn LightCoral
		/// together. The domain check runs second and sets the shared error label's visibility and
		/// text, while the result stays false if either check failed.
		/// </summary>
		private bool ValidateTextboxes()
		{
			bool result = true;
			if (!string.IsNullOrEmpty(txtSnippetURL.Text))
			{
				if (ValidateSnippetURL())
				{
					lblCustomSnippetURL.Text = string.Empty;
					domainUrlErrorMsg.Visible = false;
				}
				else
				{
					domainUrlErrorMsg.Visible = true;
					domainUrlErrorMsg.Text = "Please enter valid snippet url";
					txtSnippetURL.Select();
					txtSnippetURL.BackColor = Color.LightCoral;
					result = false;
				}
			}
			if (!string.IsNullOrEmpty(domainUrltxt.Text))
			{
				if (ValidateDomainURL())
				{
					lblCustomSnippetURL.Text = string.Empty;
					domainUrlErrorMsg.Visible = false;
				}
				else
				{
					domainUrlErrorMsg.Visible = true;
					domainUrlErrorMsg.Text = "Please enter valid domain url";
					domainUrltxt.Select();
					domainUrltxt.BackColor = Color.LightCoral;
					result = false;
				}
			}
			return result;
		}

		private bool ValidateSnippetURL()
		{
			try
			{
				if (!string.IsNullOrEmpty(txtSnippetURL.Text))
				{
					Uri uri = new Uri(txtSnippetURL.Text);
					string host = uri.Host;
					string scheme = uri.Scheme;
					int port = uri.Port;
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Same absolute-URI test as ValidateSnippetURL, applied to the Domain URL box.
		/// </summary>
		private bool ValidateDomainURL()
		{
			try
			{
				if (!string.IsNullOrEmpty(domainUrltxt.Text))
				{
					Uri uri = new Uri(domainUrltxt.Text);
					string host = uri.Host;
					string scheme = uri.Scheme;
					int port = uri.Port;
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Same test on a passed-in string. Null or empty counts as valid.
		/// </summary>
		private bool ChkDomainURL(string domainUrl)
		{
			try
			{
				if (!string.IsNullOrEmpty(domainUrl))
				{
					Uri uri = new Uri(domainUrl);
					string host = uri.Host;
					string scheme = uri.Scheme;
					int port = uri.Port;
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Creates the configuration table only when no object with that name exists, so repeated
		/// saves do not fail. Any failure is logged and returns false without a message.
		/// </summary>
		private bool CreateConfigurationDB()
		{
			bool result = false;
			try
			{
				// Load always sets SelectedIndex to 0 or 1, so SelectedItem is set by the time
				// Save runs. The Windows form of the string is "Data Source=srv;Initial
				// Catalog=db;Integrated Security=True;".
				string connectionString = ((authenticationComboBox.SelectedItem.ToString() == "Windows Authentication") ? $"Data Source={txtDBDataSource.Text};Initial Catalog={txtDBName.Text};Integrated Security=True;" : string.Format(_connectionStr, txtDBDataSource.Text, txtDBName.Text, txtUserId.Text, txtPassword.Text));
				using (SqlConnection sqlConnection = new SqlConnection(connectionString))
				{
					// The table has more columns than the insert and update in SaveConfiguration
					// fill. The rest are left null by those statements.
					using (SqlCommand sqlCommand = new SqlCommand("If not exists (select name from sysobjects where name = 'lorlaVelConfiguration') CREATE TABLE lorlaVelConfiguration(STOREID varchar(max),SNIPPET_URL varchar(max),LOGIN_DOMAIN varchar(max),ACCESS_KEY varchar(max),API_KEY varchar(max),DATABASE_CONNECTION_STR varchar(max),DATASOURCE varchar(max), DB_NAME varchar(max),USERID varchar(max), PASSWORD varchar(max), LOYALTYTENDERCODE varchar(max), ENABLE_lorlaVel char(50), DOMAIN_URL varchar(max), GIFTCARDTENDERCODE varchar(max),GIFTCARDSKU varchar(max))", sqlConnection))
					{
						sqlConnection.Open();
						sqlCommand.ExecuteNonQuery();
						result = true;
					}
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration CreateConfigurationDB FAILURE ***");
			}
			return result;
		}

		/// <summary>
		/// Opens and immediately disposes a connection, showing the SQL error text on failure. The
		/// result reflects only whether Open succeeded.
		/// </summary>
		private bool TestDatabaseConnection()
		{
			bool result = false;
			try
			{
				string connectionString = ((authenticationComboBox.SelectedItem.ToString() == "Windows Authentication") ? $"Data Source={txtDBDataSource.Text};Initial Catalog={txtDBName.Text};Integrated Security=True;" : string.Format(_connectionStr, txtDBDataSource.Text, txtDBName.Text, txtUserId.Text, txtPassword.Text));
				using (SqlConnection sqlConnection = new SqlConnection(connectionString))
				{
					try
					{
						sqlConnection.Open();
						result = true;
					}
					catch (SqlException ex)
					{
						if (ex != null && !string.IsNullOrEmpty(ex.Message))
						{
							MessageBox.Show(ex.Message);
						}
						else
						{
							MessageBox.Show("connection failed.");
						}
						result = false;
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			return result;
		}

		/// <summary>
		/// The file is written first and its result kept. A successful database write sets the
		/// result to true, while a database failure leaves the file result and shows the error.
		/// </summary>
		public bool SaveConfiguration()
		{
			bool result = SaveConfigurationOnStore();
			try
			{
				string connectionString = ((authenticationComboBox.SelectedItem.ToString() == "Windows Authentication") ? $"Data Source={txtDBDataSource.Text};Initial Catalog={txtDBName.Text};Integrated Security=True;" : string.Format(_connectionStr, txtDBDataSource.Text, txtDBName.Text, txtUserId.Text, txtPassword.Text));
				// The store id comes from the first tender entry of the current transaction. With
				// no registered ITransaction or no tender entry this throws. The catch below logs
				// it and tells the user, and the file save above still stands.
				List<ITenderEntry> tenderEntries = new List<ITenderEntry>(_transaction.TenderEntryCollection);
				string storeId = tenderEntries[0].StoreID.ToString();
				// GetStoreConfig opens its own connection. Any error there returns false, which
				// sends this method to the insert branch.
				if (GetStoreConfig(storeId))
				{
					// Only these six columns and the SKU list change. The connection details and
					// snippet URL are written only to the settings file.
					string cmdText = "UPDATE lorlaVelConfiguration set LOGIN_DOMAIN=@LOGIN_DOMAIN, ACCESS_KEY=@ACCESS_KEY, API_KEY=@API_KEY, LOYALTYTENDERCODE=@LOYALTYTENDERCODE, GIFTCARDTENDERCODE=@GIFTCARDTENDERCODE, GIFTCARDSKU=@GIFTCARDSKU where STOREID=@STOREID";
					// The update, like the insert below, opens the connection string built from
					// the form.
					using (SqlConnection sqlConnection = new SqlConnection(connectionString))
					{
						sqlConnection.Open();
						// AddWithValue types each parameter from its .NET string value.
						SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConnection);
						sqlCommand.Parameters.AddWithValue("@STOREID", storeId);
						sqlCommand.Parameters.AddWithValue("@LOGIN_DOMAIN", txtLoginDomain.Text);
						sqlCommand.Parameters.AddWithValue("@ACCESS_KEY", _lorlaVelAccessApiKey);
						sqlCommand.Parameters.AddWithValue("@API_KEY", txtApiKey.Text);
						// No selection gives SelectedValue null, which is saved as an empty
						// string.
						sqlCommand.Parameters.AddWithValue("@LOYALTYTENDERCODE", (cmbLoyaltytenderCode.SelectedValue != null) ? cmbLoyaltytenderCode.SelectedValue.ToString() : string.Empty);
						sqlCommand.Parameters.AddWithValue("@GIFTCARDTENDERCODE", (cmbGiftCardTenderCode.SelectedValue != null) ? cmbGiftCardTenderCode.SelectedValue.ToString() : string.Empty);
						// SKUs are stored as one comma-joined string, for example "A,B".
						sqlCommand.Parameters.AddWithValue("@GIFTCARDSKU", GetGiftCardSkus());
						sqlCommand.ExecuteNonQuery();
						result = true;
					}
				}
				else
				{
					// Inserts a new row for this store with the same seven values the update
					// writes.
					string cmdText = "INSERT INTO lorlaVelConfiguration (STOREID, LOGIN_DOMAIN, ACCESS_KEY, API_KEY, LOYALTYTENDERCODE , GIFTCARDTENDERCODE, GIFTCARDSKU) VALUES (@STOREID, @LOGIN_DOMAIN, @ACCESS_KEY, @API_KEY, @LOYALTYTENDERCODE, @GIFTCARDTENDERCODE, @GIFTCARDSKU)";
					using (SqlConnection sqlConnection = new SqlConnection(connectionString))
					{
						sqlConnection.Open();
						SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConnection);
						sqlCommand.Parameters.AddWithValue("@STOREID", storeId);
						sqlCommand.Parameters.AddWithValue("@LOGIN_DOMAIN", txtLoginDomain.Text);
						sqlCommand.Parameters.AddWithValue("@ACCESS_KEY", _lorlaVelAccessApiKey);
						sqlCommand.Parameters.AddWithValue("@API_KEY", txtApiKey.Text);
						sqlCommand.Parameters.AddWithValue("@LOYALTYTENDERCODE", (cmbLoyaltytenderCode.SelectedValue != null) ? cmbLoyaltytenderCode.SelectedValue.ToString() : string.Empty);
						sqlCommand.Parameters.AddWithValue("@GIFTCARDTENDERCODE", (cmbGiftCardTenderCode.SelectedValue != null) ? cmbGiftCardTenderCode.SelectedValue.ToString() : string.Empty);
						sqlCommand.Parameters.AddWithValue("@GIFTCARDSKU", GetGiftCardSkus());
						sqlCommand.ExecuteNonQuery();
						result = true;
					}
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration SaveConfiguration FAILURE ***");
				MessageBox.Show("The settings could not be saved to the store database: " + ex.Message);
			}
			return result;
		}

		/// <summary>
		/// Returns true only when a row with this store id exists. Any error, including a missing
		/// table, is swallowed and returns false.
		/// </summary>
		public bool GetStoreConfig(string store)
		{
			bool result = false;
			try
			{
				string commandText = "SELECT STOREID FROM lorlaVelConfiguration where STOREID =@STOREID";
				SqlConnection sqlConnection = new SqlConnection(((authenticationComboBox.SelectedItem.ToString() == "Windows Authentication") ? $"Data Source={txtDBDataSource.Text};Initial Catalog={txtDBName.Text};Integrated Security=True;" : string.Format(_connectionStr, txtDBDataSource.Text, txtDBName.Text, txtUserId.Text, txtPassword.Text)));
				SqlCommand sqlCommand = new SqlCommand
				{
					CommandText = commandText
				};
				// Typed as VarChar, matching the STOREID column's declared type.
				sqlCommand.Parameters.Add("@STOREID", SqlDbType.VarChar).Value = store;
				sqlCommand.Connection = sqlConnection;
				sqlConnection.Open();
				// When no row matches, ExecuteScalar returns null and the result is false, which
				// sends SaveConfiguration to the insert branch.
				if (!string.IsNullOrEmpty(sqlCommand.ExecuteScalar()?.ToString()))
				{
					result = true;
				}
				sqlConnection.Close();
				return result;
			}
			catch (Exception)
			{
			}
			return result;
		}

		/// <summary>
		/// Loads the file written by CreateConnectorSettingFile and fills each element. The
		/// connection string, access key and password go through CryptoGraphy, and the other values
		/// are plain text. Both connection tests run synchronously here, and their results become
		/// the Pass/Fail flags the next Load shows.
		/// </summary>
		public bool SaveConfigurationOnStore()
		{
			bool result = false;
			try
			{
				// Built from the form so that the encrypted value matches what the database steps
				// connect with.
				string connectionString = ((authenticationComboBox.SelectedItem.ToString() == "Windows Authentication") ? $"Data Source={txtDBDataSource.Text};Initial Catalog={txtDBName.Text};Integrated Security=True;" : string.Format(_connectionStr, txtDBDataSource.Text, txtDBName.Text, txtUserId.Text, txtPassword.Text));
				XmlDocument xmlDocument = new XmlDocument();
				// This path must match the folder and file name written by
				// CreateConnectorSettingFile, or Load throws and nothing is saved.
				string settingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "lorlaVel\\Settings\\POSConnectorSettings-V-3.5.1.xml");
				xmlDocument.Load(settingsPath);
				xmlDocument.DocumentElement.SelectSingleNode("DATABASE_CONNECTION_STR").InnerText = CryptoGraphy.EncryptPlainTextToCipherText(connectionString);
				// When the box is empty the element keeps the blank value from
				// CreateConnectorSettingFile.
				if (!string.IsNullOrEmpty(txtSnippetURL.Text))
				{
					xmlDocument.DocumentElement.SelectSingleNode("SNIPPET_URL").InnerText = txtSnippetURL.Text;
				}
				xmlDocument.DocumentElement.SelectSingleNode("LOGIN_DOMAIN").InnerText = txtLoginDomain.Text;
				xmlDocument.DocumentElement.SelectSingleNode("ACCESS_KEY").InnerText = CryptoGraphy.EncryptPlainTextToCipherText(_lorlaVelAccessApiKey);
				// Written unencrypted, unlike ACCESS_KEY just above.
				xmlDocument.DocumentElement.SelectSingleNode("API_KEY").InnerText = txtApiKey.Text;
				xmlDocument.DocumentElement.SelectSingleNode("DATASOURCE").InnerText = txtDBDataSource.Text;
				xmlDocument.DocumentElement.SelectSingleNode("DBNAME").InnerText = txtDBName.Text;
				xmlDocument.DocumentElement.SelectSingleNode("USERID").InnerText = txtUserId.Text;
				xmlDocument.DocumentElement.SelectSingleNode("PASSWORD").InnerText = CryptoGraphy.EncryptPlainTextToCipherText(txtPassword.Text);
				xmlDocument.DocumentElement.SelectSingleNode("LoyaltyTenderCode").InnerText = ((cmbLoyaltytenderCode.SelectedValue != null) ? cmbLoyaltytenderCode.SelectedValue.ToString() : string.Empty);
				xmlDocument.DocumentElement.SelectSingleNode("GiftCardTenderCode").InnerText = ((cmbGiftCardTenderCode.SelectedValue != null) ? cmbGiftCardTenderCode.SelectedValue.ToString() : string.Empty);
				xmlDocument.DocumentElement.SelectSingleNode("GiftCardSkus").InnerText = GetGiftCardSkus();
				xmlDocument.DocumentElement.SelectSingleNode("IsWindowsAuthentication").InnerText = ((authenticationComboBox.SelectedItem.ToString() == "Windows Authentication") ? "true" : "false");
				// Both tests run without any message. A failed test only stores "false".
				bool isLorlaVelConnected = TestbLoyalConnection();
				bool isDatabaseConnected = TestDBConnection();
				xmlDocument.DocumentElement.SelectSingleNode("ISTestLorlaVelConnection").InnerText = (isLorlaVelConnected ? "true" : "false");
				xmlDocument.DocumentElement.SelectSingleNode("ISTestDatabaseConnection").InnerText = (isDatabaseConnected ? "true" : "false");
				// As with SNIPPET_URL, an empty box leaves the element blank.
				if (!string.IsNullOrEmpty(domainUrltxt.Text))
				{
					xmlDocument.DocumentElement.SelectSingleNode("DomainUrl").InnerText = domainUrltxt.Text;
				}
				// The enable state is kept only in the button connectionString. "Enable lorlaVel" means it is
				// currently off, so it is saved as "false".
				xmlDocument.DocumentElement.SelectSingleNode("EnablebLoyal").InnerText = ((enableDisableBtn.Text.Equals("Enable lorlaVel")) ? "false" : "true");
				// The file is saved before _serviceUrls is published, so a save failure does not
				// change ServiceURLHelper.
				xmlDocument.Save(settingsPath);
				result = true;
				// Null unless a key was requested in this session, because only GetAccessKey
				// assigns it.
				if (_serviceUrls != null)
				{
					ServiceURLHelper.ServiceUrls = _serviceUrls;
				}
			}
			catch (Exception ex)
			{
				// Shows and logs the error and returns false. The caller still goes on to the
				// database write.
				ShowException(ex);
				ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration SaveConfigurationOnStore FAILURE ***");
			}
			return result;
		}

		/// <summary>
		/// Silent form of the test button that returns true only when all the checks pass. It needs
		/// service URLs, a non-blank stored key and login domain, and a context with KeyType Device
		/// whose login domain matches the box ignoring case ("Shop" matches "shop"). Any exception
		/// returns false.
		/// </summary>
		public bool TestbLoyalConnection()
		{
			try
			{
				if (!ValidDomainURL())
				{
					return false;
				}
				// An empty Domain URL box falls back to the same default used by the lock and test
				// buttons.
				string domainURL = ((!string.IsNullOrEmpty(domainUrltxt.Text)) ? domainUrltxt.Text : "https://domain.lorlavel.com");
				ServiceUrls serviceUrls = GetServiceUrls(txtLoginDomain.Text, domainURL);
				if (serviceUrls != null && !string.IsNullOrWhiteSpace(_lorlaVelAccessApiKey) && !string.IsNullOrWhiteSpace(txtLoginDomain.Text))
				{
					ContextInfo connectorContextInfo = GetConnectorContextInfo(serviceUrls);
					if (connectorContextInfo == null)
					{
						return false;
					}
					if (connectorContextInfo.KeyType != ContextKeyType.Device)
					{
						return false;
					}
					// A null LoginDomain on the context throws here, and the catch below turns
					// that into false.
					if (!connectorContextInfo.LoginDomain.ToLower().Equals(txtLoginDomain.Text.ToLower()))
					{
						return false;
					}
					return true;
				}
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Same connection string as the other database paths. Any failure, whether building the
		/// string or opening the connection, returns false without a message.
		/// </summary>
		private bool TestDBConnection()
		{
			bool result = false;
			try
			{
				string connectionString = ((authenticationComboBox.SelectedItem.ToString() == "Windows Authentication") ? $"Data Source={txtDBDataSource.Text};Initial Catalog={txtDBName.Text};Integrated Security=True;" : string.Format(_connectionStr, txtDBDataSource.Text, txtDBName.Text, txtUserId.Text, txtPassword.Text));
				using (SqlConnection sqlConnection = new SqlConnection(connectionString))
				{
					try
					{
						sqlConnection.Open();
						result = true;
					}
					catch
					{
						result = false;
					}
				}
			}
			catch
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Wired to the label's Click in InitializeComponent, with no body.
		/// </summary>
		private void lblUnableSaveConfig_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Wired in InitializeComponent with no body. The recolouring handler attached in Load is a
		/// separate subscription.
		/// </summary>
		private void txtPassword_TextChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Works only while the button reads "Disable lorlaVel". It resolves service URLs and
		/// publishes them to ServiceURLHelper at once, without waiting for Save.
		/// </summary>
		private void lorlaVelServiceUrlBtn_Click(object sender, EventArgs e)
		{
			try
			{
				ConfigurationHelper instance = ConfigurationHelper.Instance;
				if (enableDisableBtn.Text.Equals("Disable lorlaVel"))
				{
					string serviceDomainUrl = ((!string.IsNullOrEmpty(domainUrltxt.Text)) ? domainUrltxt.Text : ((!string.IsNullOrEmpty(instance.DOMAIN_URL)) ? instance.DOMAIN_URL : "https://domain.lorlavel.com"));
					// An empty string cannot reach this check, because the fallback always
					// supplies a non-empty value.
					if (ChkDomainURL(serviceDomainUrl))
					{
						ServiceUrls serviceUrls = AsyncHelper.RunSync<ServiceUrls>(() => lorlaVelService.GetServiceUrlsAsync(_httpClient, txtLoginDomain.Text, serviceDomainUrl));
						// A null result shows nothing and leaves ServiceURLHelper unchanged.
						if (serviceUrls != null)
						{
							ServiceURLHelper.ServiceUrls = serviceUrls;
							MessageBox.Show("Service URLs updated successfully.");
						}
					}
					else
					{
						MessageBox.Show("Please enter valid domain url.");
					}
				}
				else
				{
					MessageBox.Show("Please enable lorlaVel functionality.");
				}
			}
			catch (ApiException ex)
			{
				// An ApiException without a Code is swallowed silently.
				if (ex != null && !string.IsNullOrEmpty(ex.Code))
				{
					MessageBox.Show(ex.Message);
					ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration lorlaVelServiceUrlBtn_Click FAILURE ***");
				}
			}
			catch (Exception ex)
			{
				ReportLogHelper.Logger.LogErrorEx(ex, "**** frmConfiguration lorlaVelServiceUrlBtn_Click FAILURE ***");
				if (ex.InnerException != null)
				{
					MessageBox.Show(ex.InnerException.Message);
				}
			}
		}

		/// <summary>
		/// Has no body.
		/// </summary>
		private void bypassChkBox_CheckedChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Updates only the label. The stored flag changes at Save, when TestDBConnection runs
		/// again.
		/// </summary>
		private void testDatabaseConBtn_Click(object sender, EventArgs e)
		{
			try
			{
				string connectionString = ((authenticationComboBox.SelectedItem.ToString() == "Windows Authentication") ? $"Data Source={txtDBDataSource.Text};Initial Catalog={txtDBName.Text};Integrated Security=True;" : string.Format(_connectionStr, txtDBDataSource.Text, txtDBName.Text, txtUserId.Text, txtPassword.Text));
				using (SqlConnection sqlConnection = new SqlConnection(connectionString))
				{
					try
					{
						sqlConnection.Open();
						MessageBox.Show("You have been successfully connected to the database server.");
						lblDatabaseConnName.Text = "Pass";
						lblDatabaseConnName.ForeColor = Color.Green;
					}
					catch (SqlException ex)
					{
						if (ex != null && !string.IsNullOrEmpty(ex.Message))
						{
							MessageBox.Show(ex.Message);
						}
						else
						{
							MessageBox.Show("connection failed.");
						}
						lblDatabaseConnName.Text = "Fail";
						lblDatabaseConnName.ForeColor = Color.Red;
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				lblDatabaseConnName.Text = "Fail";
				lblDatabaseConnName.ForeColor = Color.Red;
			}
		}

		/// <summary>
		/// Changes only the button. The state reaches the settings file at the next Save.
		/// </summary>
		private void enableDisableBtn_Click(object sender, EventArgs e)
		{
			try
			{
				enableDisableBtn.Text = (enableDisableBtn.Text.Equals("Disable lorlaVel") ? "Enable lorlaVel" : "Disable lorlaVel");
				// The colour follows the new text, for example "Disable lorlaVel" becomes "Enable
				// lorlaVel" on red.
				enableDisableBtn.BackColor = (enableDisableBtn.Text.Equals("Disable lorlaVel") ? btnCancel.BackColor : Color.Red);
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
		}

		/// <summary>
		/// Runs as async void. It validates the domain, asks for confirmation when a key already
		/// exists, disables the test button, and resolves URLs. It then requests a new key, reads
		/// the connector context, refreshes tenders, and sets the status label from the context
		/// checks.
		/// </summary>
		private async void lockBtn_Click(object sender, EventArgs e)
		{
			try
			{
				if (!ValidDomainURL())
				{
					return;
				}
				// A key that is already present needs confirmation. Cancel keeps the current key
				// and the test button as they were.
				if (!string.IsNullOrEmpty(_lorlaVelAccessApiKey) && !MessageBox.Show("Connector is already locked. Are you sure you want to connect to a different device?", "Device Lock Confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk).Equals(DialogResult.OK))
				{
					return;
				}
				// The test button is re-enabled only on the success path. Every later failure or
				// exception leaves it disabled.
				btnTestbLoyalConnection.Enabled = false;
				// An empty Domain URL box falls back to the same default used elsewhere.
				string domainURL = ((!string.IsNullOrEmpty(domainUrltxt.Text)) ? domainUrltxt.Text : "https://domain.lorlavel.com");
				ServiceUrls serviceUrls = GetServiceUrls(txtLoginDomain.Text, domainURL);
				// This call passes isCreateBtn, so it binds to the overload with the optional
				// parameter. If no key comes back, _lorlaVelAccessApiKey keeps its previous value,
				// and the lock fails below.
				string accessKey = CreatebLoyalAccessKey(isCreateBtn: true);
				if (serviceUrls != null && !string.IsNullOrWhiteSpace(accessKey) && !string.IsNullOrWhiteSpace(txtLoginDomain.Text))
				{
					// GetConnectorContextInfo reads _lorlaVelAccessApiKey, which
					// CreatebLoyalAccessKey has just replaced with the new key.
					ContextInfo contextInfo = GetConnectorContextInfo(serviceUrls);
					// Tenders are refreshed before the context checks, so the combo boxes change
					// even when a check below fails.
					await GetLorlavelTenderCode(serviceUrls);
					if (contextInfo == null)
					{
						MessageBox.Show("Test Connection Failure");
						lblConnectionName.Text = "Fail";
						lblConnectionName.ForeColor = Color.Red;
					}
					else if (contextInfo.KeyType != ContextKeyType.Device)
					{
						MessageBox.Show($"API Key type '{contextInfo.KeyType}' not valid. Must be of type Device or Store.");
						lblConnectionName.Text = "Fail";
						lblConnectionName.ForeColor = Color.Red;
					}
					else if (!contextInfo.LoginDomain.ToLower().Equals(txtLoginDomain.Text.ToLower()))
					{
						MessageBox.Show("Login Domain '" + txtLoginDomain.Text + "' not valid.");
						lblConnectionName.Text = "Fail";
						lblConnectionName.ForeColor = Color.Red;
					}
					else
					{
						// CreatebLoyalAccessKey already enabled Save once a key came back. This
						// repeats it on the fully successful path.
						btnAddConfiguration.Enabled = true;
						MessageBox.Show("API key locked successfully.");
						btnTestbLoyalConnection.Enabled = true;
						lblConnectionName.Text = "Pass";
						lblConnectionName.ForeColor = Color.Green;
					}
				}
				else
				{
					MessageBox.Show("ServiceUrls Connection Failure.");
					lblConnectionName.Text = "Fail";
					lblConnectionName.ForeColor = Color.Red;
				}
			}
			catch (Exception ex)
			{
				// The inner exception's message is preferred, and the outer message is used when
				// it is missing or empty.
				string message = ((!string.IsNullOrEmpty(ex?.InnerException?.Message)) ? ex?.InnerException?.Message : ex.Message);
				MessageBox.Show(message);
				lblConnectionName.Text = "Fail";
				lblConnectionName.ForeColor = Color.Red;
			}
		}

		/// <summary>
		/// Same domain check as the second half of ValidateTextboxes. An empty box passes, and
		/// callers then substitute the default URL.
		/// </summary>
		private bool ValidDomainURL()
		{
			bool result = true;
			if (!string.IsNullOrEmpty(domainUrltxt.Text))
			{
				if (ValidateDomainURL())
				{
					lblCustomSnippetURL.Text = string.Empty;
					domainUrlErrorMsg.Visible = false;
				}
				else
				{
					domainUrlErrorMsg.Visible = true;
					domainUrlErrorMsg.Text = "Please enter valid domain url";
					domainUrltxt.Select();
					domainUrltxt.BackColor = Color.LightCoral;
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Blocks the calling thread. Exceptions are not caught here and reach the caller's catch.
		/// </summary>
		private static ServiceUrls GetServiceUrls(string loginDomain, string domainURL)
		{
			return AsyncHelper.RunSync<ServiceUrls>(() => lorlaVelService.GetServiceUrlsAsync(_httpClient, loginDomain, domainURL));
		}

		/// <summary>
		/// On a non-empty key, it stores the key and, when isCreateBtn is true, enables Save. An
		/// ApiException is shown only for the Authentication, Security or Business codes. Other
		/// exceptions are shown, and every failure returns an empty string.
		/// </summary>
		private string CreatebLoyalAccessKey(bool isCreateBtn = false)
		{
			try
			{
				domainUrlErrorMsg.Text = string.Empty;
				string accessKey = AsyncHelper.RunSync<string>(() => GetAccessKey());
				if (!string.IsNullOrEmpty(accessKey))
				{
					_lorlaVelAccessApiKey = accessKey;
					if (isCreateBtn)
					{
						btnAddConfiguration.Enabled = true;
					}
					return accessKey;
				}
			}
			catch (ApiException ex)
			{
				if (ex != null && !string.IsNullOrEmpty(ex.Code) && (ex.Code == "Authentication" || ex.Code == "Security" || ex.Code == "Business"))
				{
					ShowException(ex);
				}
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
			return string.Empty;
		}

		/// <summary>
		/// Builds a GridService from the grid URL and the current field key, then blocks until the
		/// context arrives.
		/// </summary>
		private ContextInfo GetConnectorContextInfo(ServiceUrls serviceUrls)
		{
			GridService gridService = new GridService(_httpClient, serviceUrls.GridApiUrl, _lorlaVelAccessApiKey);
			return AsyncHelper.RunSync<ContextInfo>(() => gridService.GetConnectorContextInfoAsync());
		}

		/// <summary>
		/// Splits the tenders into loyalty-coupon and gift-card lists and binds each list to its
		/// combo box by Code. A stored code is preselected. Otherwise the first item is selected,
		/// or nothing when the list is empty.
		/// </summary>
		private async Task GetLorlavelTenderCode(ServiceUrls serviceUrls)
		{
			// With "as", any collection type other than List<Tender> becomes null. The method then
			// returns and leaves both combo boxes and _lorlaVelTenders as they were.
			List<Tender> tenders = await new GridService(_httpClient, serviceUrls.GridApiUrl, _lorlaVelAccessApiKey).CompanyResource.GetAllTendersAsync() as List<Tender>;
			if (tenders == null)
			{
				return;
			}
			List<Tender> loyaltyTenders = new List<Tender>();
			foreach (Tender tender in tenders)
			{
				if (tender.TenderType.Equals(TenderCodeType.LoyaltyCoupon))
				{
					loyaltyTenders.Add(tender);
				}
			}
			// The full tenders is kept, not the filtered ones. ConfirmTenderCodes checks against it,
			// so a code of any tender type counts as known.
			_lorlaVelTenders = tenders;
			// Binding a new list replaces whatever the combo box showed before. Code serves as
			// both the displayed text and the saved value.
			cmbLoyaltytenderCode.DataSource = loyaltyTenders;
			cmbLoyaltytenderCode.DisplayMember = "Code";
			cmbLoyaltytenderCode.ValueMember = "Code";
			if (!string.IsNullOrEmpty(_configurationHelper.TENDERCODE))
			{
				cmbLoyaltytenderCode.SelectedValue = _configurationHelper.TENDERCODE;
			}
			else
			{
				// Index -1 leaves SelectedValue null, which the save paths write as an empty
				// string.
				cmbLoyaltytenderCode.SelectedIndex = loyaltyTenders.Count > 0 ? 0 : -1;
			}
			cmbLoyaltytenderCode.DropDownStyle = ComboBoxStyle.DropDownList;
			List<Tender> giftCardTenders = new List<Tender>();
			foreach (Tender tender in tenders)
			{
				if (tender.TenderType.Equals(TenderCodeType.GiftCard))
				{
					giftCardTenders.Add(tender);
				}
			}
			cmbGiftCardTenderCode.DataSource = giftCardTenders;
			cmbGiftCardTenderCode.DisplayMember = "Code";
			cmbGiftCardTenderCode.ValueMember = "Code";
			if (!string.IsNullOrEmpty(_configurationHelper.GIFTCARDTENDERCODE))
			{
				cmbGiftCardTenderCode.SelectedValue = _configurationHelper.GIFTCARDTENDERCODE;
			}
			else
			{
				cmbGiftCardTenderCode.SelectedIndex = giftCardTenders.Count > 0 ? 0 : -1;
			}
			// Drop-down-list style stops free typing, so only fetched codes can be chosen.
			cmbGiftCardTenderCode.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		/// <summary>
		/// Same checks as TestbLoyalConnection, but each failure gets its own message and a Fail
		/// label. It uses the stored key and never requests a new one.
		/// </summary>
		private void btnTestbLoyalConnection_Click(object sender, EventArgs e)
		{
			try
			{
				if (!ValidDomainURL())
				{
					return;
				}
				string domainURL = ((!string.IsNullOrEmpty(domainUrltxt.Text)) ? domainUrltxt.Text : "https://domain.lorlavel.com");
				ServiceUrls serviceUrls = GetServiceUrls(txtLoginDomain.Text, domainURL);
				if (serviceUrls != null && !string.IsNullOrWhiteSpace(_lorlaVelAccessApiKey) && !string.IsNullOrWhiteSpace(txtLoginDomain.Text))
				{
					ContextInfo connectorContextInfo = GetConnectorContextInfo(serviceUrls);
					if (connectorContextInfo == null)
					{
						MessageBox.Show("Test Connection Failure");
						lblConnectionName.Text = "Fail";
						lblConnectionName.ForeColor = Color.Red;
					}
					else if (connectorContextInfo.KeyType != ContextKeyType.Device)
					{
						MessageBox.Show($"API Key type '{connectorContextInfo.KeyType}' not valid. Must be of type Device or Store.");
						lblConnectionName.Text = "Fail";
						lblConnectionName.ForeColor = Color.Red;
					}
					else if (!connectorContextInfo.LoginDomain.ToLower().Equals(txtLoginDomain.Text.ToLower()))
					{
						MessageBox.Show("Login Domain '" + txtLoginDomain.Text + "' not valid.");
						lblConnectionName.Text = "Fail";
						lblConnectionName.ForeColor = Color.Red;
					}
					else
					{
						MessageBox.Show("Test Connection Success.");
						lblConnectionName.Text = "Pass";
						lblConnectionName.ForeColor = Color.Green;
					}
				}
				else
				{
					MessageBox.Show("ServiceUrls Connection Failure.");
					lblConnectionName.Text = "Fail";
					lblConnectionName.ForeColor = Color.Red;
				}
			}
			catch (Exception ex)
			{
				string message = ((!string.IsNullOrEmpty(ex?.InnerException?.Message)) ? ex?.InnerException?.Message : ex.Message);
				MessageBox.Show(message);
				lblConnectionName.Text = "Fail";
				lblConnectionName.ForeColor = Color.Red;
			}
		}

		/// <summary>
		/// Read-only keeps whatever was typed, and SaveConfigurationOnStore still writes USERID and
		/// PASSWORD under Windows authentication.
		/// </summary>
		private void authenticationComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (authenticationComboBox.SelectedItem.ToString() == "Windows Authentication")
			{
				txtUserId.ReadOnly = true;
				txtPassword.ReadOnly = true;
			}
			else
			{
				txtUserId.ReadOnly = false;
				txtPassword.ReadOnly = false;
			}
		}

		/// <summary>
		/// Blank input is refused. Duplicates are matched exactly, so with "GC100" listed, "gc100"
		/// is still added.
		/// </summary>
		private void addLoadGiftCardItemBtn_Click(object sender, EventArgs e)
		{
			if (!string.IsNullOrWhiteSpace(loadGiftCardItemTxt.Text))
			{
				if (loadGiftCardListBox.Items.IndexOf(loadGiftCardItemTxt.Text) == -1)
				{
					loadGiftCardListBox.Items.Add(loadGiftCardItemTxt.Text);
					loadGiftCardItemTxt.Text = string.Empty;
				}
				else
				{
					MessageBox.Show("Gift Card Product Name already exist.");
				}
			}
			else
			{
				MessageBox.Show("Please enter RMH Gift Card Sku.");
			}
		}

		/// <summary>
		/// Adds the stored SKUs without a duplicate check.
		/// </summary>
		private void LoadGiftCardItems(List<string> giftcards)
		{
			if (giftcards != null && giftcards.Count != 0)
			{
				foreach (string giftcard in giftcards)
				{
					loadGiftCardListBox.Items.Add(giftcard);
				}
			}
		}

		/// <summary>
		/// Removes the selected entry. The change reaches storage only at the next Save.
		/// </summary>
		private void removeLoadGiftCardItemBtn_Click(object sender, EventArgs e)
		{
			loadGiftCardListBox.Items.Remove(loadGiftCardListBox.SelectedItem);
		}

		/// <summary>
		/// Joins the entries with commas, so ["A","B"] gives "A,B" and an empty list gives an empty
		/// string.
		/// </summary>
		private string GetGiftCardSkus()
		{
			List<string> list = loadGiftCardListBox.Items.Cast<string>().ToList();
			return string.Join(",", list);
		}

		/// <summary>
		/// Reads the version of the assembly this form is compiled into, which is the extension's
		/// version, not the host's.
		/// </summary>
		public void GetVersion()
		{
			try
			{
				Version version = Assembly.GetExecutingAssembly().GetName().Version;
				if (version != null)
				{
					lblVersion.Text = version.ToString();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Releases the components container, if one exists, before the base form disposes its
		/// controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates, positions and wires every control, and attaches Load. The authentication items
		/// are added in the order Load's index mapping depends on. The enable button text and both
		/// "Fail" status labels set here are placeholders that Load replaces.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(frmConfiguration));
			lblDBName = new Label();
			lblCustomSnippetURL = new Label();
			lblFindCustomerUrl = new Label();
			domainUrlErrorMsg = new Label();
			txtSnippetURL = new TextBox();
			domainlbl = new Label();
			txtPassword = new TextBox();
			label3 = new Label();
			txtUserId = new TextBox();
			label2 = new Label();
			lblDataSource = new Label();
			txtDBDataSource = new TextBox();
			lblUnableSaveConfig = new Label();
			btnCancel = new Button();
			btnUpdateRMHConfig = new Button();
			domainUrltxt = new TextBox();
			groupBox_lorlaVel_Cred = new GroupBox();
			lblConnectionName = new Label();
			lblConnection = new Label();
			btnTestbLoyalConnection = new Button();
			lockBtn = new Button();
			cmbGiftCardTenderCode = new ComboBox();
			cmbLoyaltytenderCode = new ComboBox();
			label5 = new Label();
			astricklbl = new Label();
			lblGiftCardCode = new Label();
			label4 = new Label();
			lblAccessKeyError = new Label();
			txtApiKey = new TextBox();
			label1 = new Label();
			lblLoyaltyengine = new Label();
			txtLoginDomain = new TextBox();
			txtDBName = new TextBox();
			btnAddConfiguration = new Button();
			gbSnippetURLs = new GroupBox();
			groupBox_RMH_DataCon = new GroupBox();
			lblAuthentication = new Label();
			authenticationComboBox = new ComboBox();
			lblDatabaseConnName = new Label();
			lbldatabaseConn = new Label();
			label10 = new Label();
			label9 = new Label();
			label8 = new Label();
			label7 = new Label();
			testDatabaseConBtn = new Button();
			lorlaVelServiceUrlBtn = new Button();
			enableDisableBtn = new Button();
			label6 = new Label();
			lblVersion = new Label();
			giftCardGroupBox = new GroupBox();
			label12 = new Label();
			loadGiftCardItemTxt = new TextBox();
			removeLoadGiftCardItemBtn = new Button();
			addLoadGiftCardItemBtn = new Button();
			loadGiftCardListBox = new ListBox();
			label11 = new Label();
			groupBox_lorlaVel_Cred.SuspendLayout();
			gbSnippetURLs.SuspendLayout();
			groupBox_RMH_DataCon.SuspendLayout();
			giftCardGroupBox.SuspendLayout();
			SuspendLayout();
			lblDBName.AutoSize = true;
			lblDBName.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			lblDBName.Location = new Point(10, 82);
			lblDBName.Name = "lblDBName";
			lblDBName.Size = new Size(110, 16);
			lblDBName.TabIndex = 34;
			lblDBName.Text = "Database Name:";
			lblCustomSnippetURL.AutoSize = true;
			lblCustomSnippetURL.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblCustomSnippetURL.ForeColor = Color.Red;
			lblCustomSnippetURL.Location = new Point(10, 92);
			lblCustomSnippetURL.Name = "lblCustomSnippetURL";
			lblCustomSnippetURL.Size = new Size(0, 13);
			lblCustomSnippetURL.TabIndex = 32;
			lblFindCustomerUrl.AutoSize = true;
			lblFindCustomerUrl.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			lblFindCustomerUrl.Location = new Point(6, 30);
			lblFindCustomerUrl.Name = "lblFindCustomerUrl";
			lblFindCustomerUrl.Size = new Size(117, 16);
			lblFindCustomerUrl.TabIndex = 15;
			lblFindCustomerUrl.Text = "POS Snippet URL:";
			domainUrlErrorMsg.AutoSize = true;
			domainUrlErrorMsg.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			domainUrlErrorMsg.ForeColor = Color.Red;
			domainUrlErrorMsg.Location = new Point(144, 82);
			domainUrlErrorMsg.Name = "domainUrlErrorMsg";
			domainUrlErrorMsg.Size = new Size(68, 13);
			domainUrlErrorMsg.TabIndex = 30;
			domainUrlErrorMsg.Text = "Domain URL";
			txtSnippetURL.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			txtSnippetURL.Location = new Point(147, 23);
			txtSnippetURL.Name = "txtSnippetURL";
			txtSnippetURL.Size = new Size(338, 22);
			txtSnippetURL.TabIndex = 31;
			domainlbl.AutoSize = true;
			domainlbl.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			domainlbl.Location = new Point(6, 61);
			domainlbl.Name = "domainlbl";
			domainlbl.Size = new Size(87, 16);
			domainlbl.TabIndex = 27;
			domainlbl.Text = "Domain URL:";
			txtPassword.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			txtPassword.Location = new Point(124, 193);
			txtPassword.Name = "txtPassword";
			txtPassword.Size = new Size(251, 22);
			txtPassword.TabIndex = 33;
			txtPassword.UseSystemPasswordChar = true;
			txtPassword.TextChanged += txtPassword_TextChanged;
			label3.AutoSize = true;
			label3.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			label3.Location = new Point(10, 197);
			label3.Name = "label3";
			label3.Size = new Size(70, 16);
			label3.TabIndex = 32;
			label3.Text = "Password:";
			txtUserId.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			txtUserId.Location = new Point(124, 156);
			txtUserId.Name = "txtUserId";
			txtUserId.Size = new Size(251, 22);
			txtUserId.TabIndex = 31;
			label2.AutoSize = true;
			label2.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			label2.Location = new Point(11, 161);
			label2.Name = "label2";
			label2.Size = new Size(55, 16);
			label2.TabIndex = 30;
			label2.Text = "User ID:";
			lblDataSource.AutoSize = true;
			lblDataSource.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			lblDataSource.Location = new Point(10, 38);
			lblDataSource.Name = "lblDataSource";
			lblDataSource.Size = new Size(90, 16);
			lblDataSource.TabIndex = 13;
			lblDataSource.Text = "Server Name:";
			txtDBDataSource.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			txtDBDataSource.Location = new Point(124, 35);
			txtDBDataSource.Name = "txtDBDataSource";
			txtDBDataSource.Size = new Size(251, 22);
			txtDBDataSource.TabIndex = 29;
			lblUnableSaveConfig.AutoSize = true;
			lblUnableSaveConfig.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			lblUnableSaveConfig.ForeColor = Color.Red;
			lblUnableSaveConfig.Location = new Point(767, 698);
			lblUnableSaveConfig.Name = "lblUnableSaveConfig";
			lblUnableSaveConfig.Size = new Size(166, 15);
			lblUnableSaveConfig.TabIndex = 58;
			lblUnableSaveConfig.Text = "Unable to save config details.";
			lblUnableSaveConfig.Click += lblUnableSaveConfig_Click;
			btnUpdateRMHConfig.BackColor = Color.FromArgb(38, 160, 218);
			btnUpdateRMHConfig.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			btnUpdateRMHConfig.ForeColor = Color.Snow;
			btnUpdateRMHConfig.Location = new Point(330, 587);
			btnUpdateRMHConfig.Name = "btnUpdateRMHConfig";
			btnUpdateRMHConfig.Size = new Size(167, 52);
			btnUpdateRMHConfig.TabIndex = 57;
			btnUpdateRMHConfig.Text = "Update RMH Config";
			btnUpdateRMHConfig.UseVisualStyleBackColor = false;
			btnUpdateRMHConfig.Click += btnUpdateRMHConfig_Click;
			btnCancel.BackColor = Color.FromArgb(38, 160, 218);
			btnCancel.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			btnCancel.ForeColor = Color.Snow;
			btnCancel.Location = new Point(802, 643);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(131, 52);
			btnCancel.TabIndex = 56;
			btnCancel.Text = "Cancel ";
			btnCancel.UseVisualStyleBackColor = false;
			btnCancel.Click += btnCancel_Click;
			domainUrltxt.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			domainUrltxt.Location = new Point(147, 54);
			domainUrltxt.Name = "domainUrltxt";
			domainUrltxt.Size = new Size(338, 22);
			domainUrltxt.TabIndex = 28;
			groupBox_lorlaVel_Cred.BackColor = Color.White;
			groupBox_lorlaVel_Cred.Controls.Add(lblConnectionName);
			groupBox_lorlaVel_Cred.Controls.Add(lblConnection);
			groupBox_lorlaVel_Cred.Controls.Add(btnTestbLoyalConnection);
			groupBox_lorlaVel_Cred.Controls.Add(lockBtn);
			groupBox_lorlaVel_Cred.Controls.Add(cmbGiftCardTenderCode);
			groupBox_lorlaVel_Cred.Controls.Add(cmbLoyaltytenderCode);
			groupBox_lorlaVel_Cred.Controls.Add(label5);
			groupBox_lorlaVel_Cred.Controls.Add(astricklbl);
			groupBox_lorlaVel_Cred.Controls.Add(lblGiftCardCode);
			groupBox_lorlaVel_Cred.Controls.Add(label4);
			groupBox_lorlaVel_Cred.Controls.Add(lblAccessKeyError);
			groupBox_lorlaVel_Cred.Controls.Add(txtApiKey);
			groupBox_lorlaVel_Cred.Controls.Add(label1);
			groupBox_lorlaVel_Cred.Controls.Add(lblLoyaltyengine);
			groupBox_lorlaVel_Cred.Controls.Add(txtLoginDomain);
			groupBox_lorlaVel_Cred.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			groupBox_lorlaVel_Cred.Location = new Point(12, 29);
			groupBox_lorlaVel_Cred.Name = "groupBox_lorlaVel_Cred";
			groupBox_lorlaVel_Cred.Size = new Size(512, 277);
			groupBox_lorlaVel_Cred.TabIndex = 50;
			groupBox_lorlaVel_Cred.TabStop = false;
			groupBox_lorlaVel_Cred.Text = "Loyalty Engine Credentials ";
			lblConnectionName.AutoSize = true;
			lblConnectionName.Font = new Font("Microsoft Sans Serif", 10.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblConnectionName.Location = new Point(288, 139);
			lblConnectionName.Name = "lblConnectionName";
			lblConnectionName.Size = new Size(34, 17);
			lblConnectionName.TabIndex = 66;
			lblConnectionName.Text = "Fail";
			lblConnection.AutoSize = true;
			lblConnection.Font = new Font("Microsoft Sans Serif", 10.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblConnection.Location = new Point(144, 138);
			lblConnection.Name = "lblConnection";
			lblConnection.Size = new Size(150, 17);
			lblConnection.TabIndex = 65;
			lblConnection.Text = "Connection Status :";
			btnTestbLoyalConnection.BackColor = Color.Silver;
			btnTestbLoyalConnection.BackgroundImageLayout = ImageLayout.None;
			btnTestbLoyalConnection.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			btnTestbLoyalConnection.ForeColor = Color.Black;
			btnTestbLoyalConnection.Location = new Point(318, 107);
			btnTestbLoyalConnection.Name = "btnTestbLoyalConnection";
			btnTestbLoyalConnection.Size = new Size(167, 30);
			btnTestbLoyalConnection.TabIndex = 64;
			btnTestbLoyalConnection.Text = "Test lorlaVel Connection";
			btnTestbLoyalConnection.UseVisualStyleBackColor = false;
			btnTestbLoyalConnection.Click += btnTestbLoyalConnection_Click;
			lockBtn.BackColor = Color.Silver;
			lockBtn.BackgroundImageLayout = ImageLayout.None;
			lockBtn.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			lockBtn.ForeColor = Color.Black;
			lockBtn.Location = new Point(147, 107);
			lockBtn.Name = "lockBtn";
			lockBtn.Size = new Size(88, 30);
			lockBtn.TabIndex = 63;
			lockBtn.Text = "Lock";
			lockBtn.UseVisualStyleBackColor = false;
			lockBtn.Click += lockBtn_Click;
			cmbGiftCardTenderCode.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			cmbGiftCardTenderCode.FormattingEnabled = true;
			cmbGiftCardTenderCode.Location = new Point(147, 227);
			cmbGiftCardTenderCode.Name = "cmbGiftCardTenderCode";
			cmbGiftCardTenderCode.Size = new Size(338, 26);
			cmbGiftCardTenderCode.TabIndex = 62;
			cmbLoyaltytenderCode.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			cmbLoyaltytenderCode.FormattingEnabled = true;
			cmbLoyaltytenderCode.Location = new Point(147, 180);
			cmbLoyaltytenderCode.Name = "cmbLoyaltytenderCode";
			cmbLoyaltytenderCode.Size = new Size(338, 26);
			cmbLoyaltytenderCode.TabIndex = 61;
			label5.AutoSize = true;
			label5.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			label5.Location = new Point(488, 79);
			label5.Name = "label5";
			label5.Size = new Size(14, 18);
			label5.TabIndex = 36;
			label5.Text = "*";
			astricklbl.AutoSize = true;
			astricklbl.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			astricklbl.Location = new Point(488, 36);
			astricklbl.Margin = new Padding(0);
			astricklbl.Name = "astricklbl";
			astricklbl.Size = new Size(14, 18);
			astricklbl.TabIndex = 35;
			astricklbl.Text = "*";
			lblGiftCardCode.AutoSize = true;
			lblGiftCardCode.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			lblGiftCardCode.Location = new Point(6, 231);
			lblGiftCardCode.Name = "lblGiftCardCode";
			lblGiftCardCode.Size = new Size(144, 16);
			lblGiftCardCode.TabIndex = 31;
			lblGiftCardCode.Text = "Gift Card Tender Code:";
			label4.AutoSize = true;
			label4.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			label4.Location = new Point(6, 184);
			label4.Name = "label4";
			label4.Size = new Size(136, 16);
			label4.TabIndex = 25;
			label4.Text = "Loyalty Tender Code:";
			lblAccessKeyError.AutoSize = true;
			lblAccessKeyError.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblAccessKeyError.ForeColor = Color.Red;
			lblAccessKeyError.Location = new Point(10, 222);
			lblAccessKeyError.Name = "lblAccessKeyError";
			lblAccessKeyError.Size = new Size(0, 13);
			lblAccessKeyError.TabIndex = 24;
			txtApiKey.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			txtApiKey.Location = new Point(147, 69);
			txtApiKey.Name = "txtApiKey";
			txtApiKey.Size = new Size(338, 22);
			txtApiKey.TabIndex = 23;
			label1.AutoSize = true;
			label1.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			label1.Location = new Point(6, 62);
			label1.Name = "label1";
			label1.Size = new Size(53, 16);
			label1.TabIndex = 22;
			label1.Text = "ApiKey:";
			lblLoyaltyengine.AutoSize = true;
			lblLoyaltyengine.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			lblLoyaltyengine.Location = new Point(6, 32);
			lblLoyaltyengine.Name = "lblLoyaltyengine";
			lblLoyaltyengine.Size = new Size(93, 16);
			lblLoyaltyengine.TabIndex = 3;
			lblLoyaltyengine.Text = "Login Domain:";
			txtLoginDomain.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			txtLoginDomain.Location = new Point(147, 29);
			txtLoginDomain.Name = "txtLoginDomain";
			txtLoginDomain.Size = new Size(338, 22);
			txtLoginDomain.TabIndex = 4;
			txtDBName.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			txtDBName.Location = new Point(124, 75);
			txtDBName.Name = "txtDBName";
			txtDBName.Size = new Size(251, 22);
			txtDBName.TabIndex = 35;
			btnAddConfiguration.BackColor = Color.FromArgb(38, 160, 218);
			btnAddConfiguration.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			btnAddConfiguration.ForeColor = Color.Snow;
			btnAddConfiguration.Location = new Point(676, 645);
			btnAddConfiguration.Name = "btnAddConfiguration";
			btnAddConfiguration.Size = new Size(120, 52);
			btnAddConfiguration.TabIndex = 55;
			btnAddConfiguration.Text = "Save";
			btnAddConfiguration.UseVisualStyleBackColor = false;
			btnAddConfiguration.Click += btnAddConfiguration_Click;
			gbSnippetURLs.BackColor = Color.White;
			gbSnippetURLs.Controls.Add(lblCustomSnippetURL);
			gbSnippetURLs.Controls.Add(lblFindCustomerUrl);
			gbSnippetURLs.Controls.Add(domainUrlErrorMsg);
			gbSnippetURLs.Controls.Add(txtSnippetURL);
			gbSnippetURLs.Controls.Add(domainlbl);
			gbSnippetURLs.Controls.Add(domainUrltxt);
			gbSnippetURLs.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			gbSnippetURLs.Location = new Point(12, 324);
			gbSnippetURLs.Name = "gbSnippetURLs";
			gbSnippetURLs.Size = new Size(512, 121);
			gbSnippetURLs.TabIndex = 51;
			gbSnippetURLs.TabStop = false;
			gbSnippetURLs.Text = "lorlaVel Custom URLs";
			groupBox_RMH_DataCon.BackColor = Color.White;
			groupBox_RMH_DataCon.Controls.Add(lblAuthentication);
			groupBox_RMH_DataCon.Controls.Add(authenticationComboBox);
			groupBox_RMH_DataCon.Controls.Add(lblDatabaseConnName);
			groupBox_RMH_DataCon.Controls.Add(lbldatabaseConn);
			groupBox_RMH_DataCon.Controls.Add(label10);
			groupBox_RMH_DataCon.Controls.Add(label9);
			groupBox_RMH_DataCon.Controls.Add(label8);
			groupBox_RMH_DataCon.Controls.Add(label7);
			groupBox_RMH_DataCon.Controls.Add(testDatabaseConBtn);
			groupBox_RMH_DataCon.Controls.Add(txtDBName);
			groupBox_RMH_DataCon.Controls.Add(lblDBName);
			groupBox_RMH_DataCon.Controls.Add(txtPassword);
			groupBox_RMH_DataCon.Controls.Add(label3);
			groupBox_RMH_DataCon.Controls.Add(txtUserId);
			groupBox_RMH_DataCon.Controls.Add(label2);
			groupBox_RMH_DataCon.Controls.Add(lblDataSource);
			groupBox_RMH_DataCon.Controls.Add(txtDBDataSource);
			groupBox_RMH_DataCon.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			groupBox_RMH_DataCon.Location = new Point(541, 29);
			groupBox_RMH_DataCon.Name = "groupBox_RMH_DataCon";
			groupBox_RMH_DataCon.Size = new Size(406, 396);
			groupBox_RMH_DataCon.TabIndex = 52;
			groupBox_RMH_DataCon.TabStop = false;
			groupBox_RMH_DataCon.Text = "RMH Database Connection";
			lblAuthentication.AutoSize = true;
			lblAuthentication.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			lblAuthentication.Location = new Point(10, 118);
			lblAuthentication.Name = "lblAuthentication";
			lblAuthentication.Size = new Size(93, 16);
			lblAuthentication.TabIndex = 60;
			lblAuthentication.Text = "Authentication:";
			authenticationComboBox.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			authenticationComboBox.FormattingEnabled = true;
			authenticationComboBox.Items.AddRange(new object[2] { "Windows Authentication", "SQL Server Authentication" });
			authenticationComboBox.Location = new Point(124, 113);
			authenticationComboBox.Name = "authenticationComboBox";
			authenticationComboBox.Size = new Size(251, 26);
			authenticationComboBox.TabIndex = 59;
			authenticationComboBox.SelectedIndexChanged += authenticationComboBox_SelectedIndexChanged;
			lblDatabaseConnName.AutoSize = true;
			lblDatabaseConnName.Font = new Font("Microsoft Sans Serif", 10.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblDatabaseConnName.Location = new Point(265, 296);
			lblDatabaseConnName.Name = "lblDatabaseConnName";
			lblDatabaseConnName.Size = new Size(34, 17);
			lblDatabaseConnName.TabIndex = 57;
			lblDatabaseConnName.Text = "Fail";
			lbldatabaseConn.AutoSize = true;
			lbldatabaseConn.Font = new Font("Microsoft Sans Serif", 10.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			lbldatabaseConn.Location = new Point(121, 295);
			lbldatabaseConn.Name = "lbldatabaseConn";
			lbldatabaseConn.Size = new Size(150, 17);
			lbldatabaseConn.TabIndex = 56;
			lbldatabaseConn.Text = "Connection Status :";
			label10.AutoSize = true;
			label10.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			label10.Location = new Point(378, 197);
			label10.Name = "label10";
			label10.Size = new Size(14, 18);
			label10.TabIndex = 53;
			label10.Text = "*";
			label9.AutoSize = true;
			label9.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			label9.Location = new Point(379, 160);
			label9.Name = "label9";
			label9.Size = new Size(14, 18);
			label9.TabIndex = 52;
			label9.Text = "*";
			label8.AutoSize = true;
			label8.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			label8.Location = new Point(378, 79);
			label8.Name = "label8";
			label8.Size = new Size(14, 18);
			label8.TabIndex = 51;
			label8.Text = "*";
			label7.AutoSize = true;
			label7.Font = new Font("Microsoft Sans Serif", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			label7.Location = new Point(378, 40);
			label7.Margin = new Padding(0);
			label7.Name = "label7";
			label7.Size = new Size(14, 18);
			label7.TabIndex = 38;
			label7.Text = "*";
			testDatabaseConBtn.BackColor = Color.Silver;
			testDatabaseConBtn.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			testDatabaseConBtn.ForeColor = Color.Black;
			testDatabaseConBtn.Location = new Point(124, 234);
			testDatabaseConBtn.Name = "testDatabaseConBtn";
			testDatabaseConBtn.Size = new Size(167, 43);
			testDatabaseConBtn.TabIndex = 50;
			testDatabaseConBtn.Text = "Test Database Connection";
			testDatabaseConBtn.UseVisualStyleBackColor = false;
			testDatabaseConBtn.Click += testDatabaseConBtn_Click;
			lorlaVelServiceUrlBtn.BackColor = Color.FromArgb(38, 160, 218);
			lorlaVelServiceUrlBtn.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			lorlaVelServiceUrlBtn.ForeColor = Color.Snow;
			lorlaVelServiceUrlBtn.Location = new Point(503, 645);
			lorlaVelServiceUrlBtn.Name = "lorlaVelServiceUrlBtn";
			lorlaVelServiceUrlBtn.Size = new Size(167, 52);
			lorlaVelServiceUrlBtn.TabIndex = 61;
			lorlaVelServiceUrlBtn.Text = "Update lorlaVel Service URL";
			lorlaVelServiceUrlBtn.UseVisualStyleBackColor = false;
			lorlaVelServiceUrlBtn.Click += lorlaVelServiceUrlBtn_Click;
			enableDisableBtn.BackColor = Color.FromArgb(38, 160, 218);
			enableDisableBtn.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			enableDisableBtn.ForeColor = Color.Snow;
			enableDisableBtn.Location = new Point(330, 645);
			enableDisableBtn.Name = "enableDisableBtn";
			enableDisableBtn.Size = new Size(167, 52);
			enableDisableBtn.TabIndex = 56;
			enableDisableBtn.Text = "Disable lorlaVel";
			enableDisableBtn.UseVisualStyleBackColor = false;
			enableDisableBtn.Click += enableDisableBtn_Click;
			label6.AutoSize = true;
			label6.Font = new Font("Microsoft Sans Serif", 10.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			label6.Location = new Point(749, 9);
			label6.Name = "label6";
			label6.Size = new Size(73, 17);
			label6.TabIndex = 64;
			label6.Text = "Version :";
			lblVersion.AutoSize = true;
			lblVersion.Font = new Font("Microsoft Sans Serif", 10.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			lblVersion.Location = new Point(816, 9);
			lblVersion.Name = "lblVersion";
			lblVersion.Size = new Size(68, 17);
			lblVersion.TabIndex = 65;
			lblVersion.Text = "17.0.0.0";
			giftCardGroupBox.BackColor = Color.White;
			giftCardGroupBox.Controls.Add(label12);
			giftCardGroupBox.Controls.Add(loadGiftCardItemTxt);
			giftCardGroupBox.Controls.Add(removeLoadGiftCardItemBtn);
			giftCardGroupBox.Controls.Add(addLoadGiftCardItemBtn);
			giftCardGroupBox.Controls.Add(loadGiftCardListBox);
			giftCardGroupBox.Controls.Add(label11);
			giftCardGroupBox.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
			giftCardGroupBox.Location = new Point(12, 471);
			giftCardGroupBox.Name = "giftCardGroupBox";
			giftCardGroupBox.Size = new Size(294, 226);
			giftCardGroupBox.TabIndex = 66;
			giftCardGroupBox.TabStop = false;
			giftCardGroupBox.Text = "lorlaVel Gift Card Skus";
			label12.AutoSize = true;
			label12.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			label12.Location = new Point(6, 147);
			label12.Name = "label12";
			label12.Size = new Size(118, 16);
			label12.TabIndex = 69;
			label12.Text = "RMH Gift Card Sku";
			loadGiftCardItemTxt.Font = new Font("Microsoft Sans Serif", 10.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			loadGiftCardItemTxt.Location = new Point(9, 178);
			loadGiftCardItemTxt.Name = "loadGiftCardItemTxt";
			loadGiftCardItemTxt.Size = new Size(169, 23);
			loadGiftCardItemTxt.TabIndex = 68;
			removeLoadGiftCardItemBtn.BackColor = Color.Red;
			removeLoadGiftCardItemBtn.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
			removeLoadGiftCardItemBtn.ForeColor = Color.Snow;
			removeLoadGiftCardItemBtn.Location = new Point(184, 96);
			removeLoadGiftCardItemBtn.Name = "removeLoadGiftCardItemBtn";
			removeLoadGiftCardItemBtn.Size = new Size(104, 41);
			removeLoadGiftCardItemBtn.TabIndex = 67;
			removeLoadGiftCardItemBtn.Text = "Remove";
			removeLoadGiftCardItemBtn.UseVisualStyleBackColor = false;
			removeLoadGiftCardItemBtn.Click += removeLoadGiftCardItemBtn_Click;
			addLoadGiftCardItemBtn.BackColor = Color.Green;
			addLoadGiftCardItemBtn.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
			addLoadGiftCardItemBtn.ForeColor = Color.Snow;
			addLoadGiftCardItemBtn.Location = new Point(183, 49);
			addLoadGiftCardItemBtn.Name = "addLoadGiftCardItemBtn";
			addLoadGiftCardItemBtn.Size = new Size(104, 41);
			addLoadGiftCardItemBtn.TabIndex = 66;
			addLoadGiftCardItemBtn.Text = "Add";
			addLoadGiftCardItemBtn.UseVisualStyleBackColor = false;
			addLoadGiftCardItemBtn.Click += addLoadGiftCardItemBtn_Click;
			loadGiftCardListBox.Font = new Font("Microsoft Sans Serif", 10.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			loadGiftCardListBox.FormattingEnabled = true;
			loadGiftCardListBox.ItemHeight = 17;
			loadGiftCardListBox.Location = new Point(9, 32);
			loadGiftCardListBox.Name = "loadGiftCardListBox";
			loadGiftCardListBox.Size = new Size(169, 106);
			loadGiftCardListBox.TabIndex = 65;
			label11.AutoSize = true;
			label11.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			label11.ForeColor = Color.Red;
			label11.Location = new Point(10, 92);
			label11.Name = "label11";
			label11.Size = new Size(0, 13);
			label11.TabIndex = 32;
			base.AutoScaleDimensions = new SizeF(7f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.White;
			ClientSize = new Size(959, 739);
			Controls.Add(giftCardGroupBox);
			Controls.Add(lblVersion);
			Controls.Add(label6);
			Controls.Add(enableDisableBtn);
			Controls.Add(lorlaVelServiceUrlBtn);
			Controls.Add(lblUnableSaveConfig);
			Controls.Add(btnUpdateRMHConfig);
			Controls.Add(btnCancel);
			Controls.Add(groupBox_lorlaVel_Cred);
			Controls.Add(btnAddConfiguration);
			Controls.Add(gbSnippetURLs);
			Controls.Add(groupBox_RMH_DataCon);
			Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			Name = "frmConfiguration";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Master Settings";
			Load += frmConfiguration_Load;
			groupBox_lorlaVel_Cred.ResumeLayout(false);
			groupBox_lorlaVel_Cred.PerformLayout();
			gbSnippetURLs.ResumeLayout(false);
			gbSnippetURLs.PerformLayout();
			groupBox_RMH_DataCon.ResumeLayout(false);
			groupBox_RMH_DataCon.PerformLayout();
			giftCardGroupBox.ResumeLayout(false);
			giftCardGroupBox.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
