/*
 * Builds the agenda's main window: it loads a settings file, a firm year file and a customer year
 * file, shows one year of days in the Year widget, and lets the user edit customer or firm data
 * through four side palettes whose contents follow the current mode, tool, quantity and selection
 * mode. The constructor loads the data and restores window and palette settings, or instead
 * renders a year to an image file and exits without showing the window. State changes go through
 * the Main* properties, whose setters call UpdateWidgets to rebuild palettes and colours. Changing
 * years pushes the displayed days back to File before the next year loads, and closing writes the
 * data back to the command-line paths and stores UI settings in static dictionaries. The #define
 * DEBUG on this line keeps the Debug.Assert checks in this file active in every build
 * configuration.
 */
#define DEBUG

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Deployment.Application;
using Quanotra.Agenda.Structs;
using Quanotra.Agenda.Widgets;

namespace Quanotra.Agenda
{
	public class MainWindow : System.Windows.Forms.Form
	{
		public MainWindow()
		{
			// Three or four arguments are taken as settings path, firm year path and customer year
			// path; with four, the fourth is used only by Save, which writes the customer year to
			// the last argument.
			if ( Program.args.Count == 3 ||
				 Program.args.Count == 4 )
			{
				string path;
				bool read;

				path = System.IO.Path.GetFullPath(Program.args[0]);
				read = File.SettingsRead(path);
				// Because DEBUG is defined at the top of the file, a read that returns false
				// raises an assertion failure here.
				Debug.Assert(read);

				path = System.IO.Path.GetFullPath(Program.args[1]);
				read = File.YearFirmRead(path);
				Debug.Assert(read);

				path = System.IO.Path.GetFullPath(Program.args[2]);
				read = File.YearCustomerRead(path);
				Debug.Assert(read);
			}
			else	// pas de paramètre passé sur la ligne de commande ?
			{
				// Without file arguments each reader gets null; Save and OnClosing write only when
				// at least three arguments exist, so edits made in this mode are never written to
				// files.
				File.SettingsRead(null);
				File.YearCustomerRead(null);
				File.YearFirmRead(null);
			}

			this.InitializeComponent();

			this.SettingsWindowRestore();

			this.flowLayoutPanel.BackColor = Misc.RealColor(Misc.ColorType.PaletteBack);
			this.panelButtons   .BackColor = Misc.RealColor(Misc.ColorType.PaletteBack);
			this.radioPaletteBox   .BackColor = Misc.RealColor(Misc.ColorType.PaletteFrame);
			this.toolPaletteBox    .BackColor = Misc.RealColor(Misc.ColorType.PaletteFrame);
			this.quantityPaletteBox.BackColor = Misc.RealColor(Misc.ColorType.PaletteFrame);
			this.selectionPaletteBox.BackColor = Misc.RealColor(Misc.ColorType.PaletteFrame);

			this.labelVersion.Text = string.Format("Version {0}", MainWindow.Version);

			this.backColor = Misc.ColorFromName(File.SettingsGet("PARAM", "BackColor"));

			// showDate defaults to today and is replaced by the DATA/ShowDate setting when
			// present; its year decides which year opens first.
			this.showDate = Date.Now;
			string show = File.SettingsGet("DATA", "ShowDate");
			if ( !string.IsNullOrEmpty(show) )
			{
				this.showDate = Date.FromUI(show, true);
			}

			// expirationDate stays a default Date when no ExpirationDate setting exists; both
			// dates go to year.SetDates on each year change.
			this.expirationDate = new Date();
			string date = File.SettingsGet("DATA", "ExpirationDate");
			if ( !string.IsNullOrEmpty(date) )
			{
				this.expirationDate = Date.FromUI(date, true);
			}

			// Only the exact lowercase string "true" turns these flags on; any other value, or a
			// missing key, leaves them false.
			this.readOnly = (File.SettingsGet("PARAM", "ReadOnly") == "true");
			this.firmReadOnly = (File.SettingsGet("PARAM", "FirmReadOnly") == "true");

			this.cursorYear = new CursorYear();
			this.cursorYear.MainWindow = this;

			this.cursorYear.Make();
			// currentYear is still 0 here, so the setter skips storing days, loads this year into
			// the Year widget and calls UpdateWidgets; year.MainWindow is assigned only after this
			// line.
			this.CurrentYear = showDate.Year;

			this.customerTitle = File.SettingsGet("DATA", "CustomerTitle");
			this.firmTitle     = File.SettingsGet("DATA", "FirmTitle");

			this.year.MainWindow = this;
			this.year.BackgroundColor = this.backColor;

			// The window title gains the customer title only when one is configured.
			if ( !string.IsNullOrEmpty(this.customerTitle) )
			{
				this.Text = "Agenda - "+this.customerTitle;
			}

			//	Tenter de produire un bitmap d'une année de l'agenda.
			string generate        = File.SettingsGet("BITMAP", "Generate");
			string headerText      = File.SettingsGet("BITMAP", "HeaderText");
			string captionPosition = File.SettingsGet("BITMAP", "CaptionPosition");
			string captionWidth    = File.SettingsGet("BITMAP", "CaptionWidth");
			string size            = File.SettingsGet("BITMAP", "Size");
			string filename        = File.SettingsGet("BITMAP", "Filename");

			// Bitmap mode needs Generate exactly "yes" plus non-empty Size and Filename, and Size
			// must split on ';' into exactly two parts, such as "2000;1400" giving dx 2000 and dy
			// 1400; otherwise the window opens normally.
			if ( generate == "yes" &&
				 !string.IsNullOrEmpty(size) &&
				 !string.IsNullOrEmpty(filename) )
			{
				string[] part = size.Split(new char[] { ';' });
				if ( part.Length == 2 )
				{
					if ( string.IsNullOrEmpty(headerText) )
					{
						// The header falls back to the number of the year already loaded,
						// formatted with the invariant culture.
						headerText = this.year.FirstDay.Year.ToString(CultureInfo.InvariantCulture);
					}

					int dx = Misc.GetInt(part[0]);
					int dy = Misc.GetInt(part[1]);

					// The '%' sign is stripped before Misc.GetInt reads the number, so "25%" and
					// "25" are read alike; a zero result is replaced by 20 in GenerateBitmap.
					int captionPercent = Misc.GetInt(captionWidth.Replace("%", ""));

					bool saved = GenerateBitmap(dx, dy, headerText, captionPosition, captionPercent, filename);
					// Exit ends the process here with code 0 when the image was saved and 1
					// otherwise, so the rest of the setup and the window never run.
					System.Environment.Exit(saved ? 0 : 1);	// ne pas ouvrir la fenêtre GUI
				}
			}

			// Palette settings are restored only on the interactive path, after the bitmap branch.
			this.SettingsWidgetsRestore();
			this.UpdateWidgets();
		}

		/// <summary>
		/// Releases the designer container, which holds the tooltip, only when disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if ( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
			this.labelYear = new System.Windows.Forms.Label();
			this.labelInfoDate = new System.Windows.Forms.Label();
			this.labelClient = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.labelInfoStatus = new System.Windows.Forms.Label();
			this.labelInfoArticle = new System.Windows.Forms.Label();
			this.labelInfoWeek = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.radioPaletteBox = new Quanotra.Agenda.Widgets.RadioPaletteBox();
			this.toolPaletteBox = new Quanotra.Agenda.Widgets.ToolPaletteBox();
			this.quantityPaletteBox = new Quanotra.Agenda.Widgets.QuantityPaletteBox();
			this.selectionPaletteBox = new Quanotra.Agenda.Widgets.SelectionPaletteBox();
			this.separator1 = new Quanotra.Agenda.Widgets.Separator();
			this.buttonNextYear = new GlyphButton();
			this.buttonPrevYear = new GlyphButton();
			this.year = new Quanotra.Agenda.Widgets.Year();
			this.flowLayoutPanel.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelYear
			// 
			this.labelYear.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelYear.ForeColor = System.Drawing.Color.White;
			this.labelYear.Location = new System.Drawing.Point(212, 7);
			this.labelYear.Name = "labelYear";
			this.labelYear.Size = new System.Drawing.Size(80, 40);
			this.labelYear.TabIndex = 5;
			this.labelYear.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelInfoDate
			// 
			this.labelInfoDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelInfoDate.BackColor = System.Drawing.SystemColors.Control;
			this.labelInfoDate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.labelInfoDate.ForeColor = System.Drawing.Color.White;
			this.labelInfoDate.Location = new System.Drawing.Point(197, 711);
			this.labelInfoDate.Name = "labelInfoDate";
			this.labelInfoDate.Size = new System.Drawing.Size(200, 17);
			this.labelInfoDate.TabIndex = 8;
			this.labelInfoDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelInfoDate.MouseLeave += new System.EventHandler(this.widget_MouseLeave);
			this.labelInfoDate.MouseEnter += new System.EventHandler(this.widget_MouseEnter);
			// 
			// labelClient
			// 
			this.labelClient.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.labelClient.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelClient.ForeColor = System.Drawing.Color.White;
			this.labelClient.Location = new System.Drawing.Point(344, 7);
			this.labelClient.Name = "labelClient";
			this.labelClient.Size = new System.Drawing.Size(650, 40);
			this.labelClient.TabIndex = 9;
			this.labelClient.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonOK.Location = new System.Drawing.Point(6, 8);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(70, 23);
			this.buttonOK.TabIndex = 10;
			this.buttonOK.Text = "D\'accord";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.MouseLeave += new System.EventHandler(this.widget_MouseLeave);
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			this.buttonOK.MouseEnter += new System.EventHandler(this.widget_MouseEnter);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(75, 8);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(70, 23);
			this.buttonCancel.TabIndex = 11;
			this.buttonCancel.Text = "Annuler";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.MouseLeave += new System.EventHandler(this.widget_MouseLeave);
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			this.buttonCancel.MouseEnter += new System.EventHandler(this.widget_MouseEnter);
			// 
			// labelInfoStatus
			// 
			this.labelInfoStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelInfoStatus.BackColor = System.Drawing.SystemColors.Control;
			this.labelInfoStatus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.labelInfoStatus.ForeColor = System.Drawing.Color.White;
			this.labelInfoStatus.Location = new System.Drawing.Point(403, 711);
			this.labelInfoStatus.Name = "labelInfoStatus";
			this.labelInfoStatus.Size = new System.Drawing.Size(300, 17);
			this.labelInfoStatus.TabIndex = 13;
			this.labelInfoStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelInfoStatus.MouseLeave += new System.EventHandler(this.widget_MouseLeave);
			this.labelInfoStatus.MouseEnter += new System.EventHandler(this.widget_MouseEnter);
			// 
			// labelInfoArticle
			// 
			this.labelInfoArticle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.labelInfoArticle.BackColor = System.Drawing.SystemColors.Control;
			this.labelInfoArticle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.labelInfoArticle.ForeColor = System.Drawing.Color.White;
			this.labelInfoArticle.Location = new System.Drawing.Point(709, 711);
			this.labelInfoArticle.Name = "labelInfoArticle";
			this.labelInfoArticle.Size = new System.Drawing.Size(286, 17);
			this.labelInfoArticle.TabIndex = 14;
			this.labelInfoArticle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelInfoArticle.MouseLeave += new System.EventHandler(this.widget_MouseLeave);
			this.labelInfoArticle.MouseEnter += new System.EventHandler(this.widget_MouseEnter);
			// 
			// labelInfoWeek
			// 
			this.labelInfoWeek.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelInfoWeek.BackColor = System.Drawing.SystemColors.Control;
			this.labelInfoWeek.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.labelInfoWeek.ForeColor = System.Drawing.Color.White;
			this.labelInfoWeek.Location = new System.Drawing.Point(166, 711);
			this.labelInfoWeek.Name = "labelInfoWeek";
			this.labelInfoWeek.Size = new System.Drawing.Size(25, 17);
			this.labelInfoWeek.TabIndex = 52;
			this.labelInfoWeek.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelInfoWeek.MouseLeave += new System.EventHandler(this.widget_MouseLeave);
			this.labelInfoWeek.MouseEnter += new System.EventHandler(this.widget_MouseEnter);
			// 
			// labelVersion
			// 
			this.labelVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelVersion.ForeColor = System.Drawing.Color.White;
			this.labelVersion.Location = new System.Drawing.Point(893, 5);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(100, 15);
			this.labelVersion.TabIndex = 53;
			this.labelVersion.Text = "Version";
			this.labelVersion.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// flowLayoutPanel
			// 
			this.flowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left)));
			this.flowLayoutPanel.AutoScroll = true;
			this.flowLayoutPanel.BackColor = System.Drawing.SystemColors.ControlLight;
			this.flowLayoutPanel.Controls.Add(this.radioPaletteBox);
			this.flowLayoutPanel.Controls.Add(this.toolPaletteBox);
			this.flowLayoutPanel.Controls.Add(this.quantityPaletteBox);
			this.flowLayoutPanel.Controls.Add(this.selectionPaletteBox);
			this.flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanel.Name = "flowLayoutPanel";
			this.flowLayoutPanel.Size = new System.Drawing.Size(152, 693);
			this.flowLayoutPanel.TabIndex = 56;
			// 
			// panelButtons
			// 
			this.panelButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.panelButtons.Controls.Add(this.buttonOK);
			this.panelButtons.Controls.Add(this.buttonCancel);
			this.panelButtons.Location = new System.Drawing.Point(0, 693);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(152, 40);
			this.panelButtons.TabIndex = 57;
			// 
			// radioPaletteBox
			// 
			this.radioPaletteBox.ChildrenCount = 0;
			this.radioPaletteBox.ChildrenName = "RadioButton";
			this.radioPaletteBox.IsExpanded = true;
			this.radioPaletteBox.Location = new System.Drawing.Point(3, 3);
			this.radioPaletteBox.Name = "radioPaletteBox";
			this.radioPaletteBox.Size = new System.Drawing.Size(128, 100);
			this.radioPaletteBox.TabIndex = 53;
			this.radioPaletteBox.Title = "Données à modifier";
			this.radioPaletteBox.ChildrenMouseEnter += new System.EventHandler(this.widget_MouseEnter);
			this.radioPaletteBox.ChildrenClick += new System.EventHandler(this.radioPaletteBox_ChildrenClick);
			this.radioPaletteBox.ChildrenMouseLeave += new System.EventHandler(this.widget_MouseLeave);
			// 
			// toolPaletteBox
			// 
			this.toolPaletteBox.ChildrenCount = 0;
			this.toolPaletteBox.ChildrenName = "ToolButton";
			this.toolPaletteBox.IsExpanded = true;
			this.toolPaletteBox.Location = new System.Drawing.Point(3, 109);
			this.toolPaletteBox.Name = "toolPaletteBox";
			this.toolPaletteBox.Size = new System.Drawing.Size(128, 100);
			this.toolPaletteBox.TabIndex = 52;
			this.toolPaletteBox.Title = "Action de la souris";
			this.toolPaletteBox.ChildrenMouseEnter += new System.EventHandler(this.widget_MouseEnter);
			this.toolPaletteBox.ChildrenClick += new System.EventHandler(this.toolPaletteBox_ChildrenClick);
			this.toolPaletteBox.ChildrenMouseLeave += new System.EventHandler(this.widget_MouseLeave);
			// 
			// quantityPaletteBox
			// 
			this.quantityPaletteBox.ChildrenCount = 0;
			this.quantityPaletteBox.ChildrenName = "QuantityButton";
			this.quantityPaletteBox.IsExpanded = true;
			this.quantityPaletteBox.Location = new System.Drawing.Point(3, 215);
			this.quantityPaletteBox.Name = "quantityPaletteBox";
			this.quantityPaletteBox.Size = new System.Drawing.Size(128, 100);
			this.quantityPaletteBox.TabIndex = 51;
			this.quantityPaletteBox.Title = "Quantité";
			this.quantityPaletteBox.ChildrenMouseEnter += new System.EventHandler(this.widget_MouseEnter);
			this.quantityPaletteBox.ChildrenClick += new System.EventHandler(this.quantityPaletteBox_ChildrenClick);
			this.quantityPaletteBox.ChildrenMouseLeave += new System.EventHandler(this.widget_MouseLeave);
			// 
			// selectionPaletteBox
			// 
			this.selectionPaletteBox.ChildrenCount = 0;
			this.selectionPaletteBox.ChildrenName = "SelectionButton";
			this.selectionPaletteBox.IsExpanded = true;
			this.selectionPaletteBox.Location = new System.Drawing.Point(3, 321);
			this.selectionPaletteBox.Name = "selectionPaletteBox";
			this.selectionPaletteBox.Size = new System.Drawing.Size(128, 100);
			this.selectionPaletteBox.TabIndex = 54;
			this.selectionPaletteBox.Title = "Sélection";
			this.selectionPaletteBox.ChildrenMouseEnter += new System.EventHandler(this.widget_MouseEnter);
			this.selectionPaletteBox.ChildrenClick += new System.EventHandler(this.selectionPaletteBox_ChildrenClick);
			this.selectionPaletteBox.ChildrenMouseLeave += new System.EventHandler(this.widget_MouseLeave);
			// 
			// separator1
			// 
			this.separator1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left)));
			this.separator1.HasDashLine = false;
			this.separator1.Location = new System.Drawing.Point(152, 0);
			this.separator1.Name = "separator1";
			this.separator1.Size = new System.Drawing.Size(1, 750);
			this.separator1.TabIndex = 55;
			this.separator1.Text = "separator1";
			// 
			// buttonNextYear
			// 
			this.buttonNextYear.FlatAppearance.BorderSize = 0;
			this.buttonNextYear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonNextYear.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.buttonNextYear.ForeColor = System.Drawing.Color.White;
			this.buttonNextYear.Location = new System.Drawing.Point(298, 7);
			this.buttonNextYear.Name = "buttonNextYear";
			this.buttonNextYear.Selected = false;
			this.buttonNextYear.Size = new System.Drawing.Size(40, 40);
			this.buttonNextYear.TabIndex = 7;
			this.buttonNextYear.Text = ">";
			this.buttonNextYear.Tool = MainWindow.Tool.None;
			this.buttonNextYear.Type = Quanotra.Agenda.Widgets.GlyphButton.GlyphType.MoveRight;
			this.buttonNextYear.UseVisualStyleBackColor = true;
			this.buttonNextYear.MouseLeave += new System.EventHandler(this.widget_MouseLeave);
			this.buttonNextYear.Click += new System.EventHandler(this.buttonNextYear_Click);
			this.buttonNextYear.MouseEnter += new System.EventHandler(this.widget_MouseEnter);
			// 
			// buttonPrevYear
			// 
			this.buttonPrevYear.FlatAppearance.BorderSize = 0;
			this.buttonPrevYear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonPrevYear.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.buttonPrevYear.ForeColor = System.Drawing.Color.White;
			this.buttonPrevYear.Location = new System.Drawing.Point(166, 7);
			this.buttonPrevYear.Name = "buttonPrevYear";
			this.buttonPrevYear.Selected = false;
			this.buttonPrevYear.Size = new System.Drawing.Size(40, 40);
			this.buttonPrevYear.TabIndex = 6;
			this.buttonPrevYear.Tool = MainWindow.Tool.None;
			this.buttonPrevYear.Type = Quanotra.Agenda.Widgets.GlyphButton.GlyphType.MoveLeft;
			this.buttonPrevYear.UseVisualStyleBackColor = true;
			this.buttonPrevYear.MouseLeave += new System.EventHandler(this.widget_MouseLeave);
			this.buttonPrevYear.Click += new System.EventHandler(this.buttonPrevYear_Click);
			this.buttonPrevYear.MouseEnter += new System.EventHandler(this.widget_MouseEnter);
			// 
			// year
			// 
			this.year.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.year.BackgroundColor = System.Drawing.Color.Empty;
			this.year.IsDirty = false;
			this.year.IsFirm = false;
			this.year.Location = new System.Drawing.Point(166, 53);
			this.year.MainWindow = null;
			this.year.Name = "year";
			this.year.Size = new System.Drawing.Size(829, 659);
			this.year.TabIndex = 2;
			this.year.InformationsChanged += new System.EventHandler(this.year_InformationsChanged);
			// 
			// MainWindow
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(1008, 730);
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.flowLayoutPanel);
			this.Controls.Add(this.separator1);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelClient);
			this.Controls.Add(this.buttonNextYear);
			this.Controls.Add(this.buttonPrevYear);
			this.Controls.Add(this.labelYear);
			this.Controls.Add(this.year);
			this.Controls.Add(this.labelInfoWeek);
			this.Controls.Add(this.labelInfoArticle);
			this.Controls.Add(this.labelInfoStatus);
			this.Controls.Add(this.labelInfoDate);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(800, 600);
			this.Name = "MainWindow";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Agenda";
			this.flowLayoutPanel.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Variables privées
		/// <summary>
		/// Designer container; the ToolTip is created inside it so Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Quanotra.Agenda.Widgets.Year year;
		private System.Windows.Forms.Label labelYear;
		private GlyphButton buttonPrevYear;
		private GlyphButton buttonNextYear;
		private System.Windows.Forms.Label labelInfoDate;
		/// <summary>
		/// Date whose year opens first; it is handed to the Year widget on every year change.
		/// </summary>
		private Quanotra.Agenda.Structs.Date showDate;
		private Quanotra.Agenda.Structs.Date expirationDate;
		private System.Windows.Forms.Label labelClient;
		private string customerTitle;
		private string firmTitle;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Label labelInfoStatus;
		private System.Windows.Forms.Label labelInfoArticle;
		private System.Windows.Forms.Label labelInfoWeek;
		private CursorYear cursorYear;
		/// <summary>
		/// Stays 0 until the constructor first assigns CurrentYear; UpdateBeforeChangingYear reads
		/// 0 as nothing to store yet.
		/// </summary>
		private int currentYear;
		private System.Windows.Forms.Label labelVersion;
		/// <summary>
		/// Static store for the "Location" and "Size" entries read in SettingsWindowRestore and
		/// written in SettingsWindowSave.
		/// </summary>
		public static Dictionary<string, string> settingsMainWindowBounds = new Dictionary<string, string>();
		private Separator separator1;
		/// <summary>
		/// settingsMainParam holds Firm, Tool, Quantity and Selection; settingsMainPalette holds
		/// the expanded state of each palette under the same four keys.
		/// </summary>
		public static Dictionary<string, string> settingsMainParam  = new Dictionary<string, string>();
		public static Dictionary<string, string> settingsMainPalette = new Dictionary<string, string>();
		private QuantityPaletteBox quantityPaletteBox;
		private ToolPaletteBox toolPaletteBox;
		private RadioPaletteBox radioPaletteBox;
		private SelectionPaletteBox selectionPaletteBox;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
		private System.Windows.Forms.Panel panelButtons;

		private Color backColor;

		/// <summary>
		/// Raw tool choice: MainTool reports None over it when readOnly, but UpdateWidgets compares
		/// buttons against this field directly.
		/// </summary>
		private Tool tool;
		/// <summary>
		/// The quantity as text, compared as a string with QuantityButton.Quantity to mark the
		/// selected button.
		/// </summary>
		private string quantitySelected;
		private SelectionMode selectionMode;
		/// <summary>
		/// Kept even when firmReadOnly makes MainIsFirm report false.
		/// </summary>
		private bool isFirm;
		private bool readOnly;
		private bool firmReadOnly;
		/// <summary>
		/// Set by the OK button so OnClosing saves without asking.
		/// </summary>
		private bool silentClose;
		#endregion


		/// <summary>
		/// CustomerCommandFirst to CustomerCommandLast form a range where the article of rank r has
		/// tool CustomerCommandFirst + r, giving 51 article tools for ranks 0 to 50.
		/// </summary>
		public enum Tool
		{
			None              = 0,

			CustomerCommandFirst = 1,
			CustomerCommandLast  = 51,

			FirmClear           = 100,
			FirmHoliday         = 101,
			FirmClosed          = 202,

			CustomerClear       = 200,
			CustomerHoliday     = 201,

			DayPast           = 300,
			DayExpired        = 301,
		}

		/// <summary>
		/// Dow and All match the selection palette's buttons 0 and 1; per the tooltips, Dow selects
		/// one day per week and All selects contiguous days.
		/// </summary>
		public enum SelectionMode
		{
			None,
			All,
			Dow
		}


		/// <summary>
		/// Setting a different year stores the shown days through File.YearPutDays while
		/// currentYear still holds the old year, then reloads the Year widget for the new year and
		/// refreshes the palettes; assigning the same year does nothing.
		/// </summary>
		public int CurrentYear
		{
			//	Elément courant.
			get
			{
				return this.currentYear;
			}

			set
			{
				if ( this.currentYear != value )
				{
					this.UpdateBeforeChangingYear();
					this.currentYear = value;
					this.UpdateAfterChangingYear();
					this.UpdateWidgets();
				}
			}
		}

		public CursorYear CursorYear
		{
			//	Gestion du curseur avec son bitmap superposé.
			get
			{
				return this.cursorYear;
			}
		}

		/// <summary>
		/// Reading returns false whenever firmReadOnly is set, whatever was stored, so the window
		/// stays in customer mode; the setter only stores the value, and callers call UpdateWidgets
		/// themselves.
		/// </summary>
		public bool MainIsFirm
		{
			get
			{
				if ( this.firmReadOnly )
				{
					return false;
				}

				return this.isFirm;
			}

			set
			{
				this.isFirm = value;
			}
		}

		public Tool MainTool
		{
			//	Outil de la souris courant.
			get
			{
				// The tool stays stored while readOnly hides it as None.
				if ( this.readOnly )
				{
					return Tool.None;
				}

				return this.tool;
			}

			set
			{
				// Article tools are clamped to the configured articles: with none, the holiday
				// tool is used instead; with three articles, a request for CustomerCommandFirst+5
				// (rank 5) becomes rank 2, so CustomerCommandFirst+2.
				if ( value >= Tool.CustomerCommandFirst &&
					 value <= Tool.CustomerCommandLast )
				{
					if ( File.SettingsArticles.Count == 0 )  // aucun article ?
					{
						value = Tool.CustomerHoliday;
					}
					else	// au moins un article ?
					{
						int rank = value-Tool.CustomerCommandFirst;
						if ( rank >= File.SettingsArticles.Count )
						{
							rank = File.SettingsArticles.Count-1;
							value = Tool.CustomerCommandFirst+rank;
						}
					}
				}

				// Widgets are rebuilt only when the clamped value differs from the current one.
				if ( this.tool != value )
				{
					this.tool = value;
					this.UpdateWidgets();
				}
			}
		}

		public string MainQuantity
		{
			//	Quantité courante.
			get
			{
				return this.quantitySelected;
			}

			set
			{
				// A non-zero quantity snaps to the nearest configured non-zero quantity, the
				// earliest winning ties: with quantities 1, 5 and 10, a value of 7 gives
				// differences 6, 2 and 3 and becomes "5". A value read as 0, or one with no
				// non-zero configured quantity, is kept as given.
				if ( Misc.GetInt(value) != 0 )
				{
					int select = -1;
					int diffMin = int.MaxValue;
					for ( int i=0 ; i<File.SettingsQuantities.Count ; i++ )
					{
						File.Quantity quantity = File.SettingsQuantities[i];
						int n = Misc.GetInt(quantity.Number);
						if ( n != 0 )
						{
							int diff = Math.Abs(n-Misc.GetInt(value));
							if ( diffMin > diff )
							{
								diffMin = diff;
								select = i;
							}
						}
					}

					if ( select != -1 )
					{
						value = File.SettingsQuantities[select].Number;
					}
				}

				if ( this.quantitySelected != value )
				{
					this.quantitySelected = value;
					this.UpdateWidgets();
				}
			}
		}

		public SelectionMode MainSelectionMode
		{
			//	Mode de sélection courant.
			get
			{
				// Read-only mode hides the selection mode without changing the stored one.
				if ( this.readOnly )
				{
					return SelectionMode.None;
				}

				return this.selectionMode;
			}

			set
			{
				if ( this.selectionMode != value )
				{
					this.selectionMode = value;
					this.UpdateWidgets();
				}
			}
		}


		protected override void OnClosing(CancelEventArgs e)
		{
			// Unsaved changes are handled only when the Year widget is dirty and data files were
			// given; Yes saves, No discards, and Cancel keeps the window open and returns before
			// window and palette settings are stored.
			if ( this.year.IsDirty && Program.args.Count >= 3 )
			{
				DialogResult result;

				// After OK, silentClose answers Yes without showing the question.
				if ( this.silentClose )
				{
					result = System.Windows.Forms.DialogResult.Yes;
				}
				else
				{
					string question = "Voulez-vous conserver les modifications effectuées ?";
					result = System.Windows.Forms.MessageBox.Show(this,
																  question,
																  "Agenda",
																  MessageBoxButtons.YesNoCancel,
																  MessageBoxIcon.Question);
				}

				if ( result == DialogResult.Cancel )
				{
					e.Cancel = true;
					return;
				}

				if ( result == DialogResult.Yes )
				{
					this.Save();
				}
			}

			// Every outcome except Cancel stores window and palette settings before the base
			// handler runs.
			this.SettingsWindowSave();
			this.SettingsWidgetsSave();

			base.OnClosing(e);
		}

		//	Met à jour les boutons.
		void UpdateWidgets()
		{
			// Each call sets ChildrenCount and refills every visible child of the four palettes
			// from current state, with layout suspended during the rebuild.
			this.SuspendLayout();

			// Year arrows are enabled only when customer data exists for the neighbouring year, so
			// navigation stays within the stored years.
			this.buttonPrevYear.Enabled = File.YearCustomerIsExist(this.currentYear-1);
			this.buttonNextYear.Enabled = File.YearCustomerIsExist(this.currentYear+1);

			Color color;

			// The mode picks the header text, either the configured title or a fixed fallback, and
			// the background colour shared by the form and the four info labels.
			if ( this.MainIsFirm )
			{
				if ( string.IsNullOrEmpty(this.firmTitle) )
				{
					this.labelClient.Text = "Entreprise";
				}
				else
				{
					this.labelClient.Text = this.firmTitle;
				}
				color = Misc.RealColor(Misc.ColorType.FirmMode);
			}
			else
			{
				if ( string.IsNullOrEmpty(this.customerTitle) )
				{
					this.labelClient.Text = "Client";
				}
				else
				{
					this.labelClient.Text = this.customerTitle;
				}
				color = Misc.RealColor(Misc.ColorType.CustomerMode);
			}

			this.BackColor = color;
			this.labelInfoWeek.BackColor = color;
			this.labelInfoDate.BackColor = color;
			this.labelInfoStatus.BackColor = color;
			this.labelInfoArticle.BackColor = color;

			if ( this.firmReadOnly )
			{
				// In firm-read-only mode the customer/firm switch gets no children and so
				// disappears.
				this.radioPaletteBox.ChildrenCount = 0;
			}
			else
			{
				this.radioPaletteBox.ChildrenCount = 2;
				this.radioPaletteBox[0].Text = "Client";
				this.radioPaletteBox[0].Checked = !this.MainIsFirm;
				this.radioPaletteBox[1].Text = "Entreprise";
				this.radioPaletteBox[1].Checked = this.MainIsFirm;
			}

			if ( this.readOnly )
			{
				this.toolPaletteBox.ChildrenCount = 0;
			}
			else
			{
				// Firm mode shows three fixed tools; customer mode shows two fixed tools followed
				// by one per article, whose tool is CustomerCommandFirst plus the article rank, so
				// the third article (rank 2) gets tool 3.
				if ( this.MainIsFirm )
				{
					this.toolPaletteBox.ChildrenCount = 3;

					this.toolPaletteBox[0].Tool = Tool.FirmClear;
					this.toolPaletteBox[0].Text = "Supprimer";

					this.toolPaletteBox[1].Tool = Tool.FirmHoliday;
					this.toolPaletteBox[1].Text = "Vacances";

					this.toolPaletteBox[2].Tool = Tool.FirmClosed;
					this.toolPaletteBox[2].Text = "Jours fériés";
				}
				else
				{
					this.toolPaletteBox.ChildrenCount = 2+File.SettingsArticles.Count;

					this.toolPaletteBox[0].Tool = Tool.CustomerClear;
					this.toolPaletteBox[0].Text = "Supprimer";

					this.toolPaletteBox[1].Tool = Tool.CustomerHoliday;
					this.toolPaletteBox[1].Text = "Vacances";

					for ( int i=0 ; i<File.SettingsArticles.Count ; i++ )
					{
						File.Article article = File.SettingsArticles[i];
						this.toolPaletteBox[2+i].Tool = Tool.CustomerCommandFirst+i;
						this.toolPaletteBox[2+i].Letter = article.Letter;
						this.toolPaletteBox[2+i].Text = article.NiceDescription;
					}
				}

				//	Sélectionne l'outil courant.
				foreach ( ToolButton button in this.toolPaletteBox.Childrens )
				{
					button.Selected = (button.Tool == this.tool);
				}
			}

			// Quantity buttons appear only for customer article tools when several quantities
			// exist; read-only mode, firm mode, the clear and holiday tools, or one quantity or
			// fewer leave the palette empty.
			if ( this.readOnly ||
				 this.MainIsFirm ||
				 this.MainTool == Tool.CustomerClear ||
				 this.MainTool == Tool.CustomerHoliday ||
				 File.SettingsQuantities.Count <= 1 )
			{
				this.quantityPaletteBox.ChildrenCount = 0;
			}
			else
			{
				this.quantityPaletteBox.ChildrenCount = File.SettingsQuantities.Count;

				//	Calcul des couleurs à montrer dans les boutons.
				List<Color> colors = Painting.ToolColors(this.MainTool);

				for ( int i=0 ; i<File.SettingsQuantities.Count ; i++ )
				{
					File.Quantity quantity = File.SettingsQuantities[i];
					QuantityButton button = this.quantityPaletteBox[i];
					button.Quantity = quantity.Number;
					// Button colours come from Painting.ToolColors for the current tool.
					button.SetColors(colors);
					// Exact text comparison, so a value MainQuantity kept without snapping can
					// leave every button unselected.
					button.Selected = (button.Quantity == this.quantitySelected);
				}
			}

			// The selection palette always has two buttons, index 0 for Dow and 1 for All; the
			// click handler and the tooltips rely on these indexes through the names
			// SelectionButton0 and SelectionButton1.
			this.selectionPaletteBox.ChildrenCount = 2;

			this.selectionPaletteBox[0].Type = GlyphButton.GlyphType.SelectDow;
			this.selectionPaletteBox[0].Tool = this.MainTool;
			this.selectionPaletteBox[0].Selected = (this.MainSelectionMode == SelectionMode.Dow);

			this.selectionPaletteBox[1].Type = GlyphButton.GlyphType.SelectAll;
			this.selectionPaletteBox[1].Tool = this.MainTool;
			this.selectionPaletteBox[1].Selected = (this.MainSelectionMode == SelectionMode.All);

			// The Year widget follows the effective mode, so firm-read-only keeps it in customer
			// mode.
			this.year.IsFirm = this.MainIsFirm;

			this.ResumeLayout();
		}
		#region Widgets
		/// <summary>
		/// Shared hover handler: it updates info-label display, then sets a tooltip from the fixed
		/// table by control name, falling back to generated text for article tool buttons and
		/// quantity buttons when the table has none.
		/// </summary>
		void widget_MouseEnter(object sender, System.EventArgs e)
		{
			Control button = sender as Control;

			this.WidgetMouseEnter(button);

			string tip = this.GetToolTipDescription(button.Name);

			if ( string.IsNullOrEmpty(tip) )
			{
				// In customer mode ToolButton2 and later have no table entry, so article buttons
				// get the description of the article found from their letter's rank.
				if ( button as ToolButton != null )
				{
					ToolButton b = button as ToolButton;
					int rank = File.SettingsArticleLetterToRank(b.Letter);
					string desc = File.GetArticleDescription(rank);
					tip = string.Format("La souris introduit une commande de \"{0}\"", desc);
				}

				if ( button as QuantityButton != null )
				{
					QuantityButton b = button as QuantityButton;

					// "1" gets the singular wording; every other quantity text uses the plural.
					if ( b.Quantity == "1" )
					{
						tip = string.Format("Introduit {0} article dans chaque jour sélectionné", b.Quantity);
					}
					else
					{
						tip = string.Format("Introduit {0} articles dans chaque jour sélectionné", b.Quantity);
					}
				}
			}

			this.toolTip.SetToolTip(button, tip);
		}

		void widget_MouseLeave(object sender, System.EventArgs e)
		{
			Control button = sender as Control;

			this.WidgetMouseLeave(button);
			// Clears the tooltip so it does not stay on the control.
			this.toolTip.SetToolTip(button, null);
		}

		/// <summary>
		/// Raised by the Year widget when its information changes; the four info labels are
		/// refilled.
		/// </summary>
		void year_InformationsChanged(object sender, System.EventArgs e)
		{
			this.UpdateInformations();
		}

		void radioPaletteBox_ChildrenClick(object sender, System.EventArgs e)
		{
			Control button = sender as Control;

			// Children are matched by name: RadioButton0 is the customer choice and RadioButton1
			// the firm choice, matching the order of texts set in UpdateWidgets.
			if ( button.Name == "RadioButton0" )
			{
				this.MainIsFirm = false;
			}

			if ( button.Name == "RadioButton1" )
			{
				this.MainIsFirm = true;
			}

			// Widgets refresh with the new mode before MainTool is reset below; with no articles
			// the customer default becomes the holiday tool through the MainTool clamp.
			this.UpdateWidgets();
			this.UpdateInformations();

			//	Après avoir changé le filtre client/entreprise,
			//	revient automatiquement à un outil de base (jours fériés ou première commande).
			this.MainTool = (this.MainIsFirm) ? Tool.FirmClosed : Tool.CustomerCommandFirst;
		}

		void toolPaletteBox_ChildrenClick(object sender, System.EventArgs e)
		{
			ToolButton button = sender as ToolButton;
			// Going through MainTool clamps article tools and refreshes widgets only on change.
			this.MainTool = button.Tool;
		}

		void quantityPaletteBox_ChildrenClick(object sender, System.EventArgs e)
		{
			QuantityButton button = sender as QuantityButton;
			// Writes the field directly, without the snapping in MainQuantity, since UpdateWidgets
			// filled the button from a configured Number.
			this.quantitySelected = button.Quantity;
			this.UpdateWidgets();
		}

		void selectionPaletteBox_ChildrenClick(object sender, System.EventArgs e)
		{
			Control button = sender as Control;

			if ( button.Name == "SelectionButton0" )
			{
				this.MainSelectionMode = MainWindow.SelectionMode.Dow;
			}

			if ( button.Name == "SelectionButton1" )
			{
				this.MainSelectionMode = MainWindow.SelectionMode.All;
			}
		}

		//	Retourne la description pour l'objet.
		string GetToolTipDescription(string name)
		{
			// Returns a fixed tooltip by control name, or null when none applies; ToolButton0 to
			// ToolButton2 depend on the mode, and ToolButton2 has text only in firm mode, where it
			// is the closed-days tool.
			switch ( name )
			{
				case "buttonPrevYear":
					return "Montre l'année précédente";

				case "buttonNextYear":
					return "Montre l'année suivante";

				case "glyphButtonExpand":
					return "Etend ou compacte le panneau";

				case "ToolButton0":
					if ( this.MainIsFirm )
					{
						return "La souris efface les vacances ou les jours fériés de l'entreprise";
					}
					else
					{
						return "La souris efface les commandes ou les vacances du client";
					}

				case "ToolButton1":
					if ( this.MainIsFirm )
					{
						return "La souris marque des vacances de l'entreprise";
					}
					else
					{
						return "La souris marque des vacances du client";
					}

				case "ToolButton2":
					if ( this.MainIsFirm )
					{
						return "La souris marque des jours fériés de l'entreprise";
					}
					break;

				case "SelectionButton0":
					return "La souris ne sélectionne qu'un jour par semaine";

				case "SelectionButton1":
					return "La souris sélectionne des jours contigus";

				case "RadioButton0":
					return "Modifie les données du client";

				case "RadioButton1":
					return "Modifie les données de l'entreprise";

				case "buttonCancel":
					return "Ignore toutes les modifications effectuées";

				case "buttonOK":
					return "Accepte toutes les modifications effectuées";

				case "labelInfoWeek":
					return "Numéro de la semaine";

				case "labelInfoDate":
					return "Date";

				case "labelInfoStatus":
					return "Jours fériés et vacances";

				case "labelInfoArticle":
					return "Articles commandés";
			}

			return null;
		}
		#endregion

		#region Dessin dans le conteneur des informations
		void UpdateInformations()
		{
			// Each of the keys "week", "date", "status" and "article" fills its label; a missing
			// key clears that label.
			Dictionary<string, string> infos = this.year.InformationDescription;

			if ( infos.ContainsKey("week") )
			{
				this.labelInfoWeek.Text = infos["week"];
			}
			else
			{
				this.labelInfoWeek.Text = null;
			}

			if ( infos.ContainsKey("date") )
			{
				this.labelInfoDate.Text = infos["date"];
			}
			else
			{
				this.labelInfoDate.Text = null;
			}

			if ( infos.ContainsKey("status") )
			{
				this.labelInfoStatus.Text = infos["status"];
			}
			else
			{
				this.labelInfoStatus.Text = null;
			}

			if ( infos.ContainsKey("article") )
			{
				this.labelInfoArticle.Text = infos["article"];
			}
			else
			{
				this.labelInfoArticle.Text = null;
			}
		}

		void WidgetMouseEnter(Control c)
		{
			// Only info labels react: hovering shows a black background and a template of what the
			// label displays, such as "N°" for the week label.
			if ( c.Name.StartsWith("labelInfo") && c as Label != null )
			{
				Label label = c as Label;

				label.BackColor = Misc.RealColor(Misc.ColorType.Black);

				switch ( c.Name )
				{
					case "labelInfoWeek":
						label.Text = "N°";
						break;

					case "labelInfoDate":
						label.Text = "Jour de la semaine JJ mois AAAA, état";
						break;

					case "labelInfoStatus":
						label.Text = "Jour férié, vacances, etc.";
						break;

					case "labelInfoArticle":
						label.Text = "Commande de n articles \"X\"";
						break;
				}
			}
		}

		void WidgetMouseLeave(Control c)
		{
			// Leaving restores the mode colour and clears the text, so the label stays empty until
			// the Year widget next raises InformationsChanged.
			if ( c.Name.StartsWith("labelInfo") && c as Label != null )
			{
				Label label = c as Label;
				label.BackColor = Misc.RealColor(this.MainIsFirm ? Misc.ColorType.FirmMode : Misc.ColorType.CustomerMode);
				label.Text = null;
			}
		}
		#endregion


		//	Sauve toutes les données.
		void Save()
		{
			// The current year's days are pushed into File first so the writes include the shown
			// edits; the customer year goes to the last argument and the firm year to the second,
			// and the settings file is not written.
			this.UpdateBeforeChangingYear();

			if ( Program.args.Count >= 3 )
			{
				int last = Program.args.Count-1;
				string pathCustomer = System.IO.Path.GetFullPath(Program.args[last]);
				File.YearCustomerWrite(pathCustomer);

				string pathFirm = System.IO.Path.GetFullPath(Program.args[1]);
				File.YearFirmWrite(pathFirm);
			}
		}

		//	Met à jour toutes les données avant de changer d'année.
		void UpdateBeforeChangingYear()
		{
			// Nothing is stored before the first year is loaded, while currentYear is still 0, or
			// while the widget has no days.
			if ( this.currentYear != 0 &&
				 this.year.Days != null )
			{
				File.YearPutDays(this.year.Days);
			}
		}

		//	Met à jour toutes les données après avoir changé d'année.
		void UpdateAfterChangingYear()
		{
			// The Year widget starts at a Date built from 1, 1 and the current year; SetDates then
			// passes today, the show date and the expiration date.
			this.year.FirstDay = new Date(1, 1, this.currentYear);
			this.year.SetDates(Date.Now, this.showDate, this.expirationDate);
			this.labelYear.Text = this.year.FirstDay.Year.ToString(CultureInfo.InvariantCulture);
		}


		#region Events
		void buttonPrevYear_Click(object sender, System.EventArgs e)
		{
			// The decrement goes through the CurrentYear setter, so the shown days are stored
			// before the previous year loads.
			this.CurrentYear--;
		}
		
		void buttonNextYear_Click(object sender, System.EventArgs e)
		{
			this.CurrentYear++;
		}

		void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Closing runs OnClosing, which still asks about unsaved changes.
			this.Close();  // va générer un OnClosing
		}

		void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Saves first, then closes with silentClose set so OnClosing answers Yes without
			// asking.
			this.silentClose = true;
			this.Save();
			this.Close();  // va générer un OnClosing
		}
		#endregion

		#region Settings
		void SettingsWindowRestore()
		{
			//	Remet les réglages précédents de la fenêtre (position et taille).
			bool restored = false;

			Point loc;
			// A stored location counts only when its X is above -30000, and a stored size only
			// when at least 100 pixels high.
			if ( AppSettings.GetPointSettings(MainWindow.settingsMainWindowBounds, "Location", out loc) )
			{
				if ( loc.X > -30000 )
				{
					this.Location = loc;
					restored = true;
				}
			}

			Size size;
			if ( AppSettings.GetSizeSettings(MainWindow.settingsMainWindowBounds, "Size", out size) )
			{
				if ( size.Height >= 100 )
				{
					this.Size = size;
				}
			}

			// With no accepted location the window is centred on the primary screen: for a
			// 1920×1080 screen at the origin and a 1024×768 window, the centre (960, 540) gives
			// location (448, 156).
			if ( !restored )  // pas de réglages ?
			{
				Rectangle bounds = Screen.PrimaryScreen.Bounds;
				int sx = bounds.Location.X+bounds.Size.Width/2;
				int sy = bounds.Location.Y+bounds.Size.Height/2;
				this.Location = new Point(sx-this.Size.Width/2, sy-this.Size.Height/2);
			}
		}

		void SettingsWindowSave()
		{
			//	Mémorise les réglages actuels de la fenêtre (position et taille).
			if ( this.Size.Height >= 100 )
			{
				AppSettings.SetPointSettings(MainWindow.settingsMainWindowBounds, "Location", this.Location);
				AppSettings.SetSizeSettings(MainWindow.settingsMainWindowBounds, "Size", this.Size);
			}
		}


		//	Remet les réglages précédents des boutons.
		void SettingsWidgetsRestore()
		{
			string s;
			bool b;

			if ( AppSettings.GetBoolSettings(MainWindow.settingsMainParam, "Firm", out b) )
			{
				//	MainIsFirm doit être à false si this.firmReadOnly vaut true.
				this.MainIsFirm = b;
			}
			else
			{
				// A missing Firm entry starts in customer mode.
				this.MainIsFirm = false;
			}

			if ( AppSettings.GetStringSettings(MainWindow.settingsMainParam, "Tool", out s) )
			{
				try
				{
					// Enum.Parse throws on a name that is not a Tool member, and the catch falls
					// back to the first article tool, which MainTool turns into the holiday tool
					// when no articles exist.
					this.MainTool = (Tool) Enum.Parse(typeof(Tool), s);
				}
				catch
				{
					this.MainTool = Tool.CustomerCommandFirst;  // Cmd0
				}
			}
			else
			{
				this.MainTool = Tool.CustomerCommandFirst;  // Cmd0
			}

			if ( AppSettings.GetStringSettings(MainWindow.settingsMainParam, "Quantity", out s) )
			{
				this.MainQuantity = s;
			}
			else
			{
				this.MainQuantity = s;
			}

			if ( AppSettings.GetStringSettings(MainWindow.settingsMainParam, "Selection", out s) )
			{
				try
				{
					// Unknown names fall back to Dow, as does a missing entry.
					this.MainSelectionMode = (SelectionMode) Enum.Parse(typeof(SelectionMode), s);
				}
				catch
				{
					this.MainSelectionMode = SelectionMode.Dow;
				}
			}
			else
			{
				this.MainSelectionMode = SelectionMode.Dow;
			}

			// Palette expansion changes only for stored entries; otherwise the designer's expanded
			// state stays.
			if ( AppSettings.GetBoolSettings(MainWindow.settingsMainPalette, "Firm", out b) )
			{
				this.radioPaletteBox.IsExpanded = b;
			}

			if ( AppSettings.GetBoolSettings(MainWindow.settingsMainPalette, "Tool", out b) )
			{
				this.toolPaletteBox.IsExpanded = b;
			}

			if ( AppSettings.GetBoolSettings(MainWindow.settingsMainPalette, "Quantity", out b) )
			{
				this.quantityPaletteBox.IsExpanded = b;
			}

			if ( AppSettings.GetBoolSettings(MainWindow.settingsMainPalette, "Selection", out b) )
			{
				this.selectionPaletteBox.IsExpanded = b;
			}
		}


		//	Mémorise les réglages actuels des boutons.
		void SettingsWidgetsSave()
		{
			// Firm is saved through MainIsFirm, so false is written while firmReadOnly is set; in
			// read-only mode the tool and selection getters report None, so the tool, quantity and
			// selection entries are skipped to keep earlier choices.
			AppSettings.SetBoolSettings(MainWindow.settingsMainParam, "Firm", this.MainIsFirm);
			if (readOnly == false)
			{
				AppSettings.SetStringSettings(MainWindow.settingsMainParam, "Tool", this.MainTool.ToString());
				AppSettings.SetStringSettings(MainWindow.settingsMainParam, "Quantity", this.MainQuantity);
				AppSettings.SetStringSettings(MainWindow.settingsMainParam, "Selection", this.MainSelectionMode.ToString());
			}

			AppSettings.SetBoolSettings(MainWindow.settingsMainPalette, "Firm", this.radioPaletteBox.IsExpanded);
			AppSettings.SetBoolSettings(MainWindow.settingsMainPalette, "Tool", this.toolPaletteBox.IsExpanded);
			AppSettings.SetBoolSettings(MainWindow.settingsMainPalette, "Quantity", this.quantityPaletteBox.IsExpanded);
			AppSettings.SetBoolSettings(MainWindow.settingsMainPalette, "Selection", this.selectionPaletteBox.IsExpanded);
		}

		//	Génère le bitmap d'une année de l'agenda.
		bool GenerateBitmap(int dx, int dy, string title, string captionPosition, int captionPercent, string filename)
		{
			// The title band is one twentieth of the width. For a 2000×1400 image: titleHeight =
			// 100, caption width at 20% = 400, and the days area is asked to fit 1600×1300.
			int titleHeight = dx/20;  // marge pour le titre de l'image globale
			// captionDx stays 0 unless the caption goes left or right, so any other position gives
			// the days the full width.
			int captionDx = 0;  // largeur du panel des outils
			// A zero percentage becomes 20.
			if ( captionPercent == 0 )
			{
				captionPercent = 20;
			}
			if ( captionPosition == "left" ||
				 captionPosition == "right" )
			{
				captionDx = dx*captionPercent/100;
			}

			Size size;
			int lineSize;
			// YearExactSize fits the days into the space left after caption and title, returning
			// the size actually used and a line size that YearPaint needs.
			this.year.YearExactSize(new Size(dx-captionDx, dy-titleHeight), out size, out lineSize);

			Bitmap bitmap = new Bitmap(dx, dy);
			Graphics gfx = Graphics.FromImage(bitmap);

			//	Remplit tout le bitmap en blanc.
			SolidBrush brush = new SolidBrush(Color.White);
			gfx.FillRectangle(brush, new Rectangle(0, 0, dx, dy));

			//	Entête de l'image, titre.
			Rectangle titleRectangle = new Rectangle(0, 0, dx-captionDx, titleHeight);
			if ( captionPosition == "left" )
			{
				titleRectangle.Offset(captionDx, 0);
			}
			// The font is 60% of the title band: a 100-pixel band gives a 60-point bold font.
			Font font = new Font("Microsoft Sans Serif", titleHeight*6/10, FontStyle.Bold);
			brush = new SolidBrush(Color.Black);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			format.FormatFlags = StringFormatFlags.NoWrap;
			gfx.DrawString(title, font, brush, titleRectangle, format);

			//	Corps de l'image, les jours.
			int posx = ((dx-captionDx)-size.Width)/2;
			// The days are centred in the area beside the caption: a fitted width of 1500 in a
			// 1600-pixel area gives posx 50, and a left caption then shifts it right by captionDx.
			Rectangle rect = new Rectangle(posx, titleHeight, size.Width, size.Height);
			if ( captionPosition == "left" )
			{
				rect.Offset(captionDx, 0);
			}
			this.year.YearPaint(gfx, rect, lineSize);

			if ( captionPosition == "left" ||
				 captionPosition == "right" )
			{
				Rectangle captionRectangle;
				if ( captionPosition == "left" )
				{
					// The caption keeps a 5-pixel gap from the days: with dx 2000 and captionDx
					// 400, a left caption spans x 0 to 395 and a right one starts at x 1605 with
					// width 395.
					captionRectangle = new Rectangle(0, titleHeight, captionDx-5, size.Height);
				}
				else
				{
					captionRectangle = new Rectangle(dx-captionDx+5, titleHeight, captionDx-5, size.Height);
				}
				// Caption entries are painted from year.UsedTools.
				Painting.PaintCaptions(gfx, captionRectangle, this.year.UsedTools);
			}

			try
			{
				// A failed save is reported through the return value; the constructor then exits
				// with code 1.
				bitmap.Save(filename, File.BitmapType(filename));
			}
			catch
			{
				return false;
			}

			return true;
		}
		#endregion


		#region Settings
		private static string Version
		{
			get
			{
				//	Retourne le numéro de version de l'assembly actuel.x.y.z où x est la version principale,
				//	y la version mineure et z le numéro de la révision.
				if ( ApplicationDeployment.IsNetworkDeployed )
				{
					string fullname = AppDomain.CurrentDomain.SetupInformation.ActivationArguments.ApplicationIdentity.FullName;
					return fullname.Split(',')[1].Substring(9);
				}
				else
				{
					System.Reflection.Assembly assembly = typeof(Program).Assembly;
					string text = assembly.FullName.Split(',')[1];
					return text.Split('=')[1];
				}
			}
		}
		#endregion
	}
}
