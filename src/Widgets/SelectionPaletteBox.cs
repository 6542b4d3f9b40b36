using System.Globalization;

namespace Quanotra.Agenda.Widgets
{
	/// <summary>
	/// Description résumée de SelectionPaletteBox.
	/// </summary>
	public class SelectionPaletteBox : PaletteBox
	{
		public SelectionPaletteBox() : base ()
		{
			// Requis pour la prise en charge du Concepteur Windows Form
			InitializeComponent();
		}

		/// <summary>
		/// Setting a different count rebuilds every button from scratch; setting the same count
		/// keeps the existing ones.
		/// </summary>
		public int ChildrenCount
		{
			//	Retourne le nombre de widgets enfants.
			get
			{
				return this.childrens.Count;
			}

			set
			{
				//	Fixe le nombre de widgets enfants.
				if (this.childrens.Count != value)
				{
					this.ChildrensClear();

					for ( int i=0 ; i<value ; i++ )
					{
						GlyphButton enfant = new GlyphButton ();

						// Invariant culture keeps the names the same under every regional setting.
						enfant.Name   = this.ChildrenName+i.ToString(CultureInfo.InvariantCulture);
						// Position depends on the box width at the moment of creation.
						enfant.Bounds = this.ChildrenBounds(i);
						enfant.Parent = this;
						this.EventsConnect (enfant);

						this.childrens.Add (enfant);
					}

					// Runs once, after the last button exists, so the height fits the final rows.
					this.AdjustHeight ();
				}
			}
		}

		public GlyphButton this[int index]
		{
			//	Retourne un widget enfant.
			get
			{
				// Returns null when the child at that index is not a GlyphButton.
				return this.childrens[index] as GlyphButton;
			}
		}


		// Calcule la position du bouton d'un article.
		private System.Drawing.Rectangle ChildrenBounds(int rank)
		{
			// Buttons are 61 pixels wide but placed every 60, so neighbours share a one-pixel
			// border. With margins of 4 and a width of 140, two buttons fit per line and rank 3
			// lands at x 64 on the second row. The width must leave room for one button, or the
			// division by zero throws.
			int buttonsPerLine = (this.Bounds.Width-this.margins*2) / (SelectionPaletteBox.buttonWidth-1);
			
			int x = this.margins + ( rank %  buttonsPerLine     )*(SelectionPaletteBox.buttonWidth-1);
			int y = this.headerHeight + this.margins + ( rank /  buttonsPerLine)*(SelectionPaletteBox.buttonHeight-1);

			return new System.Drawing.Rectangle(x, y,
				SelectionPaletteBox.buttonWidth, SelectionPaletteBox.buttonHeight);
		}

		
		// Nettoyage des ressources utilisées.
		protected override void
			Dispose( bool disposing )
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Code généré par le Concepteur de composants
		// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		// le contenu de cette méthode avec l'éditeur de code.
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// SelectionPaletteBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "SelectionPaletteTool";
			this.Size = new System.Drawing.Size(140, 100);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// One pixel more than the 60-pixel step, for the shared border.
		/// </summary>
		private static readonly int buttonWidth  = 1+3*20;
		private static readonly int buttonHeight = 1+3*20;

		private System.ComponentModel.IContainer components = null;
	}
}
