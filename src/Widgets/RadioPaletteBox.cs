/*
 * Builds a palette whose body is a vertical stack of radio buttons. Setting ChildrenCount
 * recreates the buttons, places each one by its rank below the header, and then resizes the
 * palette to fit them.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

namespace Quanotra.Agenda.Widgets
{
	/// <summary>
	/// Palette contenant une liste de boutons radio.
	/// </summary>
	public class RadioPaletteBox : PaletteBox
	{
		public RadioPaletteBox()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public int ChildrenCount
		{
			set
			{
				// Rebuilds only when the count changes, so setting the same value keeps the
				// existing buttons and their state.
				if ( childrens.Count != value )
				{
					ChildrensClear();

					for ( int i=0 ; i<value ; i++ )
					{
						RadioButton button = new RadioButton();
						button.Name = ChildrenName+i.ToString(CultureInfo.InvariantCulture);
						button.Bounds = ChildrenBounds(i);
						button.Parent = this;
						EventsConnect(button);

						childrens.Add(button);
					}

					AdjustHeight();
				}
			}

			get
			{
				return childrens.Count;
			}
		}

		public RadioButton this[int index]
		{
			get
			{
				return childrens[index] as RadioButton;
			}
		}

		private Rectangle ChildrenBounds(int rank)
		{
			// Each button sits one 18-pixel row below the previous one, for example rank 2 starts
			// 36 pixels below headerHeight plus margins.
			int y = headerHeight + margins + rank*buttonHeight;
			return new Rectangle(margins+4, y, this.Width-margins*2-4, buttonHeight);
		}

		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// RadioPaletteTool
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "RadioPaletteTool";
			this.Size = new System.Drawing.Size(140, 100);
			this.ResumeLayout(false);

		}

		private System.ComponentModel.IContainer components = null;

		private static readonly int buttonHeight = 18;
	}
}
