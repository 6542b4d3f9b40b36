/*
 * Draws the agenda's palette graphics: caption rows that pair a colored swatch with a label, tool
 * glyphs, and fills split by diagonals. PaintCaptions stacks the rows and calls PaintCaption for
 * each tool in use. PaintCaption gets the tool's colors from ToolColors, fills the swatch through
 * PaintFilledRectangle, then draws PaintToolGlyph and the text on top. PaintFilledRectangle picks
 * a diagonal pattern from the number of colors and builds its regions with InLine and the
 * PaintPolygone overloads, so later regions cover earlier ones. No state is kept between calls:
 * each pen, brush, font and path is created and disposed in the call that uses it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Quanotra.Agenda.Structs;
namespace Quanotra.Agenda
{
	public static class Painting
    {
        public static void PaintCaptions(Graphics graphics, Rectangle rect, List<MainWindow.Tool> usedTools)
        {
            // Row height is a tenth of the width, whatever the area's height, so a 200-pixel-wide
            // area gives 20-pixel rows.
            int h = rect.Width / 10;
            Rectangle bounds = new Rectangle(rect.X, rect.Y, rect.Width, h);
            // The fixed tools are always listed first, in this order, and they are not checked
            // against the bottom of the area.
            if (usedTools.Contains(MainWindow.Tool.DayPast))
            {
                PaintCaption(graphics, bounds, MainWindow.Tool.DayPast);
                // Each row moves down by h-1 rather than h, so one row's bottom border shares a
                // single pixel line with the next row's top border; with h=20, rows start at y,
                // y+19, y+38.
                bounds.Offset(0, h-1);
            }
            if (usedTools.Contains(MainWindow.Tool.DayExpired))
            {
                PaintCaption(graphics, bounds, MainWindow.Tool.DayExpired);
                bounds.Offset(0, h-1);
            }
            if (usedTools.Contains(MainWindow.Tool.FirmClosed))
            {
                PaintCaption(graphics,bounds, MainWindow.Tool.FirmClosed);
                bounds.Offset(0, h - 1);
            }
            if (usedTools.Contains(MainWindow.Tool.FirmHoliday))
            {
                PaintCaption(graphics, bounds, MainWindow.Tool.FirmHoliday);
                bounds.Offset(0, h - 1);
            }
            if (usedTools.Contains(MainWindow.Tool.CustomerHoliday))
            {
                PaintCaption(graphics, bounds, MainWindow.Tool.CustomerHoliday);
                bounds.Offset(0, h - 1);
            }

            for (int i = 0; i < File.SettingsArticles.Count; i++)
            {
                // Article index i is tool CustomerCommandFirst+i, the same numbering as the article
                // values of Day.Command.
                MainWindow.Tool tool = MainWindow.Tool.CustomerCommandFirst + i;
                if (usedTools.Contains(tool))
                {
                    PaintCaption(graphics, bounds, tool);
                    bounds.Offset(0, h - 1);
                    // The check runs only after an article row is painted and the bounds have
                    // moved. Once the next row would reach or pass the bottom edge, the remaining
                    // articles are left out.
                    if (bounds.Bottom >= rect.Bottom)
                    {
                        return;
                    }
                }
            }
        }           
        
        // Dessine la légende d'un outil, dans son bouton à Palette
        private static void PaintCaption(Graphics graphics, Rectangle rect, MainWindow.Tool tool)
        {
            // The swatch is a square as wide as the row is tall, at the left end; the label takes
            // the remaining width.
            Rectangle colorRect = new Rectangle(rect.X, rect.Y, rect.Height, rect.Height);

            // Dessine le rectangle à la couleur représentant la description
            List<Color> colors = Painting.ToolColors(tool);
            Painting.PaintFilledRectangle(graphics, colorRect, colors);
            
            //Dessine de description : icône et mot dans la palette
            Painting.PaintToolGlyph(graphics, colorRect, tool);

            Rectangle captionRect = new Rectangle(rect.X+rect.Height,rect.Y,
                rect.Width-rect.Height, rect.Height);
            // Stays null for tools not handled below, so only the leading space gets drawn.
            string text = null;
            // Tools from CustomerCommandFirst to CustomerCommandLast name articles by index
            // tool-CustomerCommandFirst.
            if (tool >= MainWindow.Tool.CustomerCommandFirst && tool <= MainWindow.Tool.CustomerCommandLast)
            {
                int j = tool - MainWindow.Tool.CustomerCommandFirst;
                // j must be a valid index into File.SettingsArticles; PaintCaptions only passes
                // tools built from indexes below its Count.
                text = File.SettingsArticles[j].NiceDescription;
            }
            else if (tool == MainWindow.Tool.FirmHoliday)
            {
                text = "Vacances de l'entreprise";
            }
            else if (tool == MainWindow.Tool.FirmClosed)
            {
                text = "Jour férié de l'entreprise";
            }
            else if (tool == MainWindow.Tool.CustomerHoliday)
            {
                text = "Vacances du client";
            }
            else if (tool == MainWindow.Tool.DayPast)
            {
                text = "Date passée";
            }
            else if (tool == MainWindow.Tool.DayExpired)
            {
                text = "Date expirée";
            }
            // Font size is 40% of the row height in integer arithmetic, so a 20-pixel row gives
            // size 8; this Font constructor measures the size in points.
            Font font=new Font("Microsoft Sans Serif", captionRect.Height * 4 / 10,
                    FontStyle.Regular);
            Brush textBrush;
            textBrush = new SolidBrush(Misc.RealColor(Misc.ColorType.Black));
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            format.FormatFlags = StringFormatFlags.NoWrap;
            // The leading space keeps the text off the swatch border; NoWrap with near alignment
            // keeps the text on one vertically centered line inside captionRect.
            graphics.DrawString(" "+text, font, textBrush, captionRect, format);

            // Outlines are drawn after the fills so they stay on top; widths and heights are
            // reduced by one because DrawRectangle covers one pixel more than the size it is
            // given.
            Pen pen = new Pen(Misc.RealColor(Misc.ColorType.Black));
            //Dessine un rectangle noir contournant le rectangle de description
            graphics.DrawRectangle(pen, new Rectangle(colorRect.X, colorRect.Y, colorRect.Width - 1,
                colorRect.Height - 1));
            //Dessine un rectangle noir contournant l'ensemble de la description
            graphics.DrawRectangle(pen, new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1));

            font.Dispose();
            textBrush.Dispose();
            format.Dispose();
            pen.Dispose();
        }
        //Dessin le logo du rectangle de description
        public static void PaintToolGlyph(Graphics graphics, Rectangle rect, MainWindow.Tool tool)
        {
            // The margin is an eighth of the shorter side, at least 2 pixels. The rectangle is a
            // copy, so these Inflate calls do not change the caller's value.
            int marge = Math.Max(Math.Min(rect.Width, rect.Height) / 8, 2);
            rect.Inflate(-marge, -marge);

            // t is the slash pen width: a quarter of the shrunk shorter side, at least 1.
            // Shrinking by another t/2 keeps the thick line ends inside the margin. For a 20x20
            // square, the margin of 2 gives 16x16, then t=4 gives 12x12.
            int t = Math.Max(Math.Min(rect.Width, rect.Height) / 4, 1);
            rect.Inflate(-t/2, -t/2);

            // Firm holidays get a rising slash, customer holidays a falling one, and the two clear
            // tools a thin X; any other tool draws nothing.
            if (tool == MainWindow.Tool.FirmHoliday)
            {
                Pen crayon;

                crayon = new Pen(Misc.RealColor(Misc.ColorType.DayFirmHolidaySlash), t);
                graphics.DrawLine(crayon, rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y);
                crayon.Dispose();
            }
            else if (tool == MainWindow.Tool.CustomerHoliday)
            {
                Pen crayon;

                crayon = new Pen(Misc.RealColor(Misc.ColorType.DayCustomerHolidaySlash), t);
                graphics.DrawLine(crayon, rect.X, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                crayon.Dispose();
            }
            else if (tool == MainWindow.Tool.FirmClear ||
                tool == MainWindow.Tool.CustomerClear)
            {
                Pen crayon;

                // The X uses a one-pixel pen; t is not applied here.
                crayon = new Pen(Misc.RealColor(Misc.ColorType.Black));
                graphics.DrawLine(crayon, rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y);
                graphics.DrawLine(crayon, rect.X, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
                crayon.Dispose();
            }
        }

        //Donner à un rectangle donné colonnes de couleurs
        public static void PaintFilledRectangle(Graphics graphics, Rectangle rect, List<Color> colors)
        {
            // Sans couleur, peint tout en blanc
            if (colors == null || colors.Count == 0)
            {
                SolidBrush brush;

                brush = new SolidBrush(Misc.RealColor(Misc.ColorType.White));
                graphics.FillRectangle(brush, rect);
                brush.Dispose();
            }
            else
            {
                // The first color fills the whole rectangle, and any further colors are painted
                // over it as diagonal regions, each one hiding what lies beneath.
                SolidBrush baseBrush = new SolidBrush(colors[0]);
                graphics.FillRectangle(baseBrush, rect);
                baseBrush.Dispose();
                
                //Creating of triangle / Polygons
                Point p1, p2, p3;
                if (colors.Count == 2)
                {
                    // With two colors, the triangle below the bottom-left to top-right diagonal
                    // takes the second color; this gives the split used for past and expired days.
                    p1 = new Point(rect.Right, rect.Bottom);
                    p2 = new Point(rect.Left, rect.Bottom);
                    p3 = new Point(rect.Right, rect.Top);
                    PaintPolygone(graphics, p1, p2, p3, colors[1]);
                }
                else if (colors.Count == 3)
                {
                    //Paint Gauche
                    p1 = new Point(rect.Left, rect.Bottom);
                    // With three colors, a six-sided band along that diagonal is cut 30% in from
                    // the bottom-left and top-right corners; a 100x100 rectangle at the origin
                    // gives (0,100),(0,70),(70,0),(100,0),(100,30),(30,100).
                    p2 = Painting.InLine(new Point(rect.Left, rect.Bottom), new Point(rect.Left, rect.Top), 0.3);
                    p3 = Painting.InLine(new Point(rect.Right, rect.Top), new Point(rect.Left, rect.Top), 0.3);
                    Point p4 = new Point(rect.Right, rect.Top);
                    Point p5 = Painting.InLine(new Point(rect.Right, rect.Top), new Point(rect.Right, rect.Bottom), 0.3);
                    Point p6 = Painting.InLine(new Point(rect.Left, rect.Bottom), new Point(rect.Right, rect.Bottom), 0.3);

                    PaintPolygone(graphics, p1, p2, p3, p4, p5, p6, colors[1]);

                    //Paint Bas
                    p1 = new Point(rect.Right, rect.Bottom);
                    // The 70% points from the bottom-right corner fall on the band's corners
                    // (30,100) and (100,30) in the same example, so the third color fills the
                    // remaining corner flush against the band.
                    p2 = Painting.InLine(new Point(rect.Right, rect.Bottom), new Point(rect.Left, rect.Bottom), 0.7);
                    p3 = Painting.InLine(new Point(rect.Right, rect.Bottom), new Point(rect.Right, rect.Top), 0.7);
                    PaintPolygone(graphics, p1, p2, p3, colors[2]);

                }
                else if (colors.Count == 4)
                {
                    //Paint Gauche
                    p1 = new Point(rect.Left, rect.Bottom);
                    // With four colors, the second color covers the area from the diagonal up to a
                    // line cut 40% in from the top-left corner; for 100x100 the points are
                    // (0,100),(0,60),(60,0),(100,0).
                    p2 = Painting.InLine(new Point(rect.Left, rect.Bottom), new Point(rect.Left, rect.Top), 0.4);
                    p3 = Painting.InLine(new Point(rect.Right, rect.Top), new Point(rect.Left, rect.Top), 0.4);
                    Point p4 = new Point(rect.Right, rect.Top);
                    
                    PaintPolygone(graphics, p1, p2, p3, p4, colors[1]);

                    //Paint Bas
                    p1 = new Point(rect.Left, rect.Bottom);
                    // p3 works out to the bottom-right corner itself, so this outline covers the
                    // whole triangle below the bottom-left to top-right diagonal.
                    p2 = Painting.InLine(new Point(rect.Left, rect.Bottom), new Point(rect.Right, rect.Bottom), 0.4);
                    p3 = Painting.InLine(new Point(rect.Right, rect.Bottom), new Point(rect.Right, rect.Bottom), 0.4);
                    p4 = new Point(rect.Right, rect.Top);
                    PaintPolygone(graphics, p1, p2, p3, p4, colors[2]);
                    
                    //Paint Droite
                    p1 = new Point(rect.Right, rect.Bottom);
                    // The last triangle reaches 60% in from the bottom-right corner, to (40,100)
                    // and (100,40) for 100x100, and is painted over the third color.
                    p2 = Painting.InLine(new Point(rect.Right, rect.Bottom), new Point(rect.Left, rect.Bottom), 0.6);
                    p3 = Painting.InLine(new Point(rect.Right, rect.Bottom), new Point(rect.Right, rect.Top), 0.6);

                    PaintPolygone(graphics, p1, p2, p3, colors[3]);
                }
                else if (colors.Count >= 5)
                {
                    SolidBrush brush;
                    // Five or more colors ignore the list and fill the whole rectangle with pure
                    // red.
                    brush = new SolidBrush(Color.FromArgb(255, 0, 0));
                    graphics.FillRectangle(brush, rect);
                    brush.Dispose();
                }
            }
        }
        //Point sur line, pourcentage d'un point a l'autre
        private static Point InLine(Point p1, Point p2, double d)
        {
            double x, y;
            // Linear interpolation: d=0 gives p1 and d=1 gives p2. The cast truncates toward zero,
            // so (0,20) to (0,0) at 0.3 gives y=14.
            x = p1.X + (p2.X - p1.X) * d;
            y = p1.Y + (p2.Y - p1.Y) * d;
            return new Point((int)x, (int)y);
        }

        private static double Length(Point p1, Point p2)
        {
            double dx, dy;
            dx = Math.Pow(p1.X - p2.X, 2);
            dy = Math.Pow(p1.Y - p2.Y, 2);
            // Euclidean distance; for example, (0,0) to (3,4) gives 5.
            return Math.Sqrt(dx + dy);
        }

        /// <summary>
        /// Fills the triangle p1-p2-p3 with one color; the other overloads do the same for four and
        /// six corners.
        /// </summary>
        private static void PaintPolygone(Graphics graphics, Point p1, Point p2, Point p3, Color color)
        {
            Point[] points = new Point[3];
            points[0] = p1;
            points[1] = p2;
            points[2] = p3;
            
            GraphicsPath path;
            //CONNECTING POINTS TO POLYGON

            path = new GraphicsPath(FillMode.Alternate);
            path.AddLines(points);

            // CloseFigure joins the last point back to the first before filling. Alternate fill
            // mode only makes a difference for outlines that cross themselves.
            path.CloseFigure();
            SolidBrush brush = new SolidBrush(color);
            graphics.FillPath(brush, path);
            brush.Dispose();
            path.Dispose();
        }

        private static void PaintPolygone(Graphics graphics, Point p1, Point p2, Point p3, Point p4, Color color)
        {
            Point[] points = new Point[4];
            points[0] = p1;
            points[1] = p2;
            points[2] = p3;
            points[3] = p4;
            GraphicsPath path;
            //CONNECTING POINTS TO POLYGON
            path = new GraphicsPath(FillMode.Alternate);
            path.AddLines(points);

            path.CloseFigure();
            SolidBrush brush = new SolidBrush(color);
            graphics.FillPath(brush, path);
            brush.Dispose();
            path.Dispose();
        }

        private static void PaintPolygone(Graphics graphics, Point p1, Point p2, Point p3, Point p4, Point p5, Point p6, Color color)
        {
            Point[] points = new Point[6];
            points[0] = p1;
            points[1] = p2;
            points[2] = p3;
            points[3] = p4;
            points[4] = p5;
            points[5] = p6;
            GraphicsPath path;
            //CONNECTING POINTS TO POLYGON
            path = new GraphicsPath(FillMode.Alternate);
            path.AddLines(points);

            path.CloseFigure();
            SolidBrush brush = new SolidBrush(color);
            graphics.FillPath(brush, path);
            brush.Dispose();
            path.Dispose();
        }

        // The colors of the tool, depending of its nature (symbolic caption on
        // the Palette or its use in the Month)
        public static List<Color> ToolColors(MainWindow.Tool tool)
        {
            List<Color> colors = new List<Color>();
            // Tools with a fixed look get their colors here. The two-color entries for past and
            // expired days produce the diagonal split in PaintFilledRectangle.
            switch (tool)
            {
                case MainWindow.Tool.FirmClear:
                case MainWindow.Tool.FirmHoliday:
                case MainWindow.Tool.CustomerClear:
                case MainWindow.Tool.CustomerHoliday:
                    colors.Add(Misc.RealColor(Misc.ColorType.White));
                    break;
                case MainWindow.Tool.FirmClosed:
                    colors.Add(Misc.RealColor(Misc.ColorType.DayFirmClosed));
                    break;
                case MainWindow.Tool.DayPast:
                    colors.Add(Misc.RealColor(Misc.ColorType.DayPast));
                    colors.Add(Misc.RealColor(Misc.ColorType.DayPastClosed));
                    break;
                case MainWindow.Tool.DayExpired:
                    colors.Add(Misc.RealColor(Misc.ColorType.DayExpired));
                    colors.Add(Misc.RealColor(Misc.ColorType.DayExpiredClosed));
                    break;
            }
            // Any other tool is treated as an article. Its numeric value is cast straight to
            // Day.Command, so Tool values must match the Command numbering, and the number of
            // article colors decides the fill pattern.
            if (colors.Count == 0)
            {
                colors.AddRange(File.GetArticleColors((Day.Command)tool));
            }
            return colors;
        }
    }
}
