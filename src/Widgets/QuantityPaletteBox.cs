using System.Drawing;
using System.Globalization;

namespace Quanotra.Agenda.Widgets
{
	/// <summary>
	/// Description résumée de QuantityPaletteBox.
	/// </summary>
	public class QuantityPaletteBox : PaletteBox
	{
		public QuantityPaletteBox() : base ()
		{
			// Requis pour la prise en charge du Concepteur Windows Form
			InitializeComponent();
		}

		/// <summary>
		/// Changing the count rebuilds all quantity buttons; an equal count keeps them.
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
						QuantityButton enfant = new QuantityButton ();

						// Invariant culture keeps the names identical across regional settings.
						enfant.Name   = this.ChildrenName+i.ToString(CultureInfo.InvariantCulture);
						enfant.Bounds = this.ChildrenBounds(i);
						enfant.Parent = this;
						this.EventsConnect (enfant);

						this.childrens.Add (enfant);
					}

					// Height is fitted once, after the last button is added.
					this.AdjustHeight ();
				}
			}
		}
		
		public QuantityButton this[int index]
		{
			//	Retourne un widget enfant.
			get
			{
				// Returns null when the child is not a QuantityButton.
				return this.childrens[index] as QuantityButton;
			}
		}
		// Calcule la position du bouton d'un article.
		private System.Drawing.Rectangle ChildrenBounds(int rank)
		{
			// Buttons are 21 pixels wide and placed every 20, so one-pixel borders overlap. With a
			// width of 140 and margins of 4, six fit per line and rank 7 lands at x 24 on the
			// second row. The width must leave room for one button, or the division throws.
			int buttonsPerLine = (this.Bounds.Width-this.margins*2) / (QuantityPaletteBox.buttonWidth-1);
			
			int x = this.margins + ( rank %  buttonsPerLine     )*(QuantityPaletteBox.buttonWidth-1);
			int y = this.headerHeight + this.margins + ( rank /  buttonsPerLine)*(QuantityPaletteBox.buttonHeight-1);

			return new System.Drawing.Rectangle(x, y,
				QuantityPaletteBox.buttonWidth, QuantityPaletteBox.buttonHeight);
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
			// QuantityPaletteBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "QuantityPaletteBox";
			this.Size = new System.Drawing.Size(140, 100);
			this.ResumeLayout(false);

		}
		#endregion

		private static readonly int buttonWidth  = 1+20;
		private static readonly int buttonHeight = 1+20;

		private System.ComponentModel.IContainer components = null;
	}
}
