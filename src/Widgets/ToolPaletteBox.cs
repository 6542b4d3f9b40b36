/*
 * A palette whose children are ToolButton controls stacked in one column below the header; setting
 * ChildrenCount rebuilds them, and the indexer returns them typed.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quanotra.Agenda.Widgets
{
	/// <summary>
	/// UserControl permettant d'afficher une palette de boutons pour sélectionner un outil.
	/// </summary>
	public class ToolPaletteBox : PaletteBox
	{
		public ToolPaletteBox()
		{
			this.InitializeComponent ();
		}

		public int ChildrenCount
		{
			get
			{
				return this.childrens.Count;
			}

			set
			{
				// Any change discards every existing button and builds the whole set anew, each
				// named ChildrenName plus its index and wired to the palette events, then the
				// height is adjusted.
				if (this.childrens.Count != value)
				{
					this.ChildrensClear ();

					for (int i=0; i<value; i++)
					{
						ToolButton button = new ToolButton ();
						button.Name = this.ChildrenName + i.ToString (System.Globalization.CultureInfo.InvariantCulture);
						button.Bounds = this.ChildrenBounds (i);
						button.Parent = this;

						this.EventsConnect (button);
						this.childrens.Add (button);
					}

					this.AdjustHeight ();
				}
			}
		}

		public ToolButton this[int index]
		{
			get
			{
				// An index outside 0 to ChildrenCount-1 throws from the list.
				return this.childrens[index] as ToolButton;
			}
		}

		/// <summary>
		/// Buttons overlap by one pixel so neighbouring borders merge: with header 20, margins 4
		/// and height 21, rank 0 starts at y 24 and rank 1 at y 44.
		/// </summary>
		private Rectangle ChildrenBounds(int rank)
		{
			int y = this.headerHeight + this.margins + rank*(ToolPaletteBox.buttonHeight-1);
			return new Rectangle (this.margins, y, this.Width-this.margins*2, ToolPaletteBox.buttonHeight);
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
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "ToolPaletteBox";
			this.Size = new System.Drawing.Size(140, 100);
			this.ResumeLayout(false);
		}
		#endregion

		private static readonly int buttonHeight = 21;

		private System.ComponentModel.IContainer components = null;
	}
}
