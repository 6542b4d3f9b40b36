/*
 * A panel with a titled header strip and a +/- button in its top right corner. The button
 * collapses the panel to the header or expands it to fit its child controls. Subclasses fill the
 * childrens list, hook each child through EventsConnect and call AdjustHeight. Clicks and mouse
 * enter/leave on those children, and enter/leave on the expand button, come back out as the
 * ChildrenClick, ChildrenMouseEnter and ChildrenMouseLeave events, with the child as sender.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quanotra.Agenda.Widgets
{
	/// <summary>
	/// UserControl permettant d'afficher une palette de choix.
	/// La palette peut s'expanser et se rétracter.
	/// </summary>
	public class PaletteBox : UserControl
	{
		/// <summary>
		/// The list must exist before anything reads it; UpdateWidgets switches the designer's Plus
		/// symbol to Minus because the box starts expanded.
		/// </summary>
		public PaletteBox()
		{
			this.childrens = new List<Control> ();
			this.InitializeComponent ();

			this.headerHeight = 20;
			this.margins = 4;
			this.isExpanded = true;
			this.UpdateWidgets ();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose ();
			}
			base.Dispose (disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Conception prise en charge : la méthode est utilisée pour enregistrer 
		/// l'ensemble du concepteur, ne conservez pas la méthode telle quelle.
		/// </summary>
		private void InitializeComponent()
		{
			this.glyphButtonExpand = new GlyphButton();
			this.SuspendLayout();
			this.glyphButtonExpand.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.glyphButtonExpand.FlatStyle = FlatStyle.Flat;
			this.glyphButtonExpand.Location = new Point(120, 0);
			this.glyphButtonExpand.Name = "glyphButtonExpand";
			this.glyphButtonExpand.Selected = false;
			this.glyphButtonExpand.Size = new Size(20, 20);
			this.glyphButtonExpand.TabIndex = 0;
			this.glyphButtonExpand.Tool = MainWindow.Tool.None;
			this.glyphButtonExpand.Type = GlyphButton.GlyphType.Plus;
			this.glyphButtonExpand.UseVisualStyleBackColor = true;
			this.glyphButtonExpand.MouseLeave += new System.EventHandler(this.widget_MouseLeave);
			this.glyphButtonExpand.Click += new System.EventHandler(this.glyphButtonExpand_Click);
			this.glyphButtonExpand.MouseEnter += new System.EventHandler(this.widget_MouseEnter);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.glyphButtonExpand);
			this.Name = "PaletteBox";
			this.Size = new System.Drawing.Size(140, 100);
			this.ResumeLayout(false);
		}
		#endregion

		public string Title
		{
			get
			{
				return this.title;
			}

			set
			{
				if (this.title != value)
				{
					this.title = value;
					this.Invalidate ();
				}
			}
		}

		/// <summary>
		/// Prefix that subclasses use when naming the children they generate; unlike Title, setting
		/// it causes no repaint.
		/// </summary>
		public string ChildrenName
		{
			get
			{
				return this.childrenName;
			}
			set
			{
				this.childrenName = value;
			}
		}

		/// <summary>
		/// Returns the live list, so adding to it neither places the control in Controls nor
		/// connects its events.
		/// </summary>
		public List<Control> Childrens
		{
			get
			{
				return this.childrens;
			}
		}

		/// <summary>
		/// Always refreshes the button symbol and resizes, even when the value is unchanged.
		/// </summary>
		public bool IsExpanded
		{
			get
			{
				return this.isExpanded;
			}
			set
			{
				this.isExpanded = value;
				this.UpdateWidgets ();
				this.AdjustHeight ();
			}
		}


		/// <summary>
		/// Detaches every child from this control before emptying the list; the children are not
		/// disposed here.
		/// </summary>
		protected void ChildrensClear()
		{
			foreach (Control child in this.childrens)
			{
				this.Controls.Remove (child);
			}

			this.childrens.Clear ();
		}

		/// <summary>
		/// Keeps the current width and applies RequiredHeight, so an empty palette becomes zero
		/// pixels tall.
		/// </summary>
		protected void AdjustHeight()
		{
			this.Size = new Size (this.Size.Width, this.RequiredHeight);
		}

		private int RequiredHeight
		{
			get
			{
				// With no children the box takes no height at all, not even the header.
				if (this.childrens.Count == 0)
				{
					return 0;
				}
				else if (this.isExpanded)
				{
					// Expanded height is the lowest child bottom plus one margin: children ending
					// at y 86 with margins 4 give 90.
					int bottom = 0;

					foreach (Control child in this.childrens)
					{
						bottom = System.Math.Max (bottom, child.Bounds.Bottom);
					}

					return bottom + this.margins;
				}
				else
				{
					// Collapsed shows only the header; the children keep their positions but fall
					// outside the shortened control.
					return this.headerHeight;
				}
			}
		}

		private void UpdateWidgets()
		{
			this.glyphButtonExpand.Type = this.isExpanded ? GlyphButton.GlyphType.Minus : GlyphButton.GlyphType.Plus;
		}

		/// <summary>
		/// The title is centred in the header minus a headerHeight-wide square on the right, where
		/// the expand button sits, at a size of 4/10 of the header height (8 for 20). Its colour
		/// comes from Misc.ForeColor of the background, and a black frame and a line under the
		/// header finish the drawing.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			Rectangle overall = this.ClientRectangle;

			Rectangle rect = new Rectangle (overall.X, overall.Y, overall.Width - this.headerHeight, this.headerHeight);

			Color back = this.BackColor;
			SolidBrush brushBack = new SolidBrush (back);
			pe.Graphics.FillRectangle (brushBack, overall);

			SolidBrush brushText = new SolidBrush (Misc.ForeColor (back, false));
			Font font = new Font ("Microsoft Sans Serif", this.headerHeight*4/10, FontStyle.Bold);
			StringFormat format = new StringFormat ();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			format.FormatFlags = StringFormatFlags.NoWrap;
			pe.Graphics.DrawString (this.Title, font, brushText, rect, format);

			Pen pen = new Pen(Misc.RealColor(Misc.ColorType.Black));
			pe.Graphics.DrawRectangle (pen, new Rectangle (overall.X, overall.Y, overall.Width-1, overall.Height-1));
			pe.Graphics.DrawLine (pen, overall.X, overall.Y+this.headerHeight-1, overall.X+overall.Width, overall.Y+this.headerHeight-1);

			brushBack.Dispose ();
			brushText.Dispose ();
			font.Dispose ();
			format.Dispose ();
			pen.Dispose ();
		}

		protected void EventsConnect(Control c)
		{
			c.Click += new System.EventHandler (this.widget_Click);
			c.MouseEnter += new System.EventHandler (this.widget_MouseEnter);
			c.MouseLeave += new System.EventHandler (this.widget_MouseLeave);
		}

		/// <summary>
		/// Toggles the flag, then takes the same two steps as the IsExpanded setter.
		/// </summary>
		private void glyphButtonExpand_Click(object sender, System.EventArgs e)
		{
			//	Clic sur le bouton +/-.
			this.isExpanded = !this.isExpanded;
			this.UpdateWidgets ();
			this.AdjustHeight ();
		}

		protected void widget_Click(object sender, System.EventArgs e)
		{
			//	Clic n'importe quel widget de la palette.
			this.OnChildrenClick (sender);
		}

		protected void widget_MouseEnter(object sender, System.EventArgs e)
		{
			this.OnChildrenMouseEnter (sender);
		}

		protected void widget_MouseLeave(object sender, System.EventArgs e)
		{
			this.OnChildrenMouseLeave (sender);
		}

		/// <summary>
		/// The delegate is copied to a local first, so a handler removed between the null check and
		/// the call cannot cause a null invocation.
		/// </summary>
		private void OnChildrenClick(object sender)
		{
			//	Génère un événement.
			System.EventHandler handler = this.ChildrenClick;
			if (handler != null)
			{
				handler (sender, new System.EventArgs ());
			}
		}

		private void OnChildrenMouseEnter(object sender)
		{
			//	Génère un événement.
			System.EventHandler handler = this.ChildrenMouseEnter;
			if (handler != null)
			{
				handler (sender, new System.EventArgs ());
			}
		}

		private void OnChildrenMouseLeave(object sender)
		{
			//	Génère un événement.
			System.EventHandler handler = this.ChildrenMouseLeave;
			if (handler != null)
			{
				handler (sender, new System.EventArgs ());
			}
		}

		public event System.EventHandler ChildrenClick;
		public event System.EventHandler ChildrenMouseEnter;
		public event System.EventHandler ChildrenMouseLeave;


		private System.ComponentModel.IContainer components = null;

		private GlyphButton glyphButtonExpand;

		private string title;
		protected int fixedWidth;
		/// <summary>
		/// Protected so subclasses can lay children out below the header and inside the margins.
		/// </summary>
		protected int headerHeight;
		protected int margins;
		protected List<Control> childrens;
		private bool isExpanded;
		private string childrenName;
	}
}
