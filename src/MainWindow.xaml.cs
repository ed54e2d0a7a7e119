/*
 * Lets the user place a rectangle over a circular area drawn around a fixed screen origin, either
 * by typed coordinates or by dragging. It colours the rectangle by whether it overlaps the circle
 * and turns the overlap into a back-and-forth line scan. Positions are handled in a y-up frame
 * centred on Center and converted to WPF margins, which grow downward. Each placement runs
 * EllipesCheck, which on a counted overlap calls CheckStartEndPosition to store the scan bounds in
 * _startX, _startY, _endX and _endY. CalculateProcessLine later reads those fields, builds
 * JUMP/MARK points column by column, lists them and draws them, so it relies on a collision check
 * having run first; before one, all four fields are zero.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TestRec
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// One scan point in the centred y-up frame; ScanMode says whether the point starts a
        /// column (JUMP) or ends the drawn stroke of that column (MARK).
        /// </summary>
        public struct Coord
        {
            public ScanMode ScanMode { get; set; }
            public double X { get; set; }
            public double Y { get; set; }

            public Coord(ScanMode scanMode, double x, double y)
            {
                ScanMode = scanMode;
                X = x;
                Y = y;
            }
        }
        public enum ScanMode { JUMP, MARK }

        /// <summary>
        /// Fills for the rectangle on overlap and on no overlap, and for the drawn scan lines.
        /// </summary>
        private SolidColorBrush _collisionColor;
        private SolidColorBrush _uncollisionColor;
        private SolidColorBrush _processColor;

        /// <summary>
        /// Drag state: the pointer position and the rectangle's margin at mouse down, so each move
        /// applies the total offset from the start instead of adding up small steps.
        /// </summary>
        bool dragMove = false;
        Point ptStartMove;
        Thickness mgnStartMove;

        /// <summary>
        /// Screen point used as the origin (0, 0) of the centred frame; x grows right and y grows
        /// up from here.
        /// </summary>
        Point Center = new Point(305, 225);
        /// <summary>
        /// Scan bounds written only by CheckStartEndPosition and read by CalculateProcessLine.
        /// </summary>
        double _startX;
        double _startY;
        double _endX;
        double _endY;

        public MainWindow()
        {
            InitializeComponent();

            this._collisionColor = new SolidColorBrush(Colors.Red);
            this._uncollisionColor = new SolidColorBrush(Colors.White);
            this._processColor = new SolidColorBrush(Colors.CadetBlue);
        }


        /// <summary>
        /// Captures the mouse so move and release events keep arriving even if the pointer leaves
        /// the rectangle while dragging.
        /// </summary>
        private void Process_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ptStartMove = e.GetPosition(this);
            mgnStartMove = Process.Margin;
            dragMove = true;
            Process.CaptureMouse();
        }

        private void Process_MouseMove(object sender, MouseEventArgs e)
        {
            if (dragMove == false) return;

            Point ptCurMove = e.GetPosition(this);
            double xGap = ptCurMove.X - ptStartMove.X;
            double yGap = ptCurMove.Y - ptStartMove.Y;

            // Only Left and Top change, so the rectangle keeps its size and moves by the pointer's
            // offset since mouse down; the collision check reruns on every move.
            Process.Margin = new Thickness(mgnStartMove.Left + xGap, mgnStartMove.Top + yGap, mgnStartMove.Right, mgnStartMove.Bottom);

            EllipesCheck();
        }

        private void Process_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            dragMove = false;
            Process.ReleaseMouseCapture();
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            double x;
            double y;
            double h;
            double w;

            // A field that fails to parse leaves its value at 0, so blank or invalid input is
            // placed as 0 rather than rejected.
            double.TryParse(tb_StartX.Text, out x);
            double.TryParse(tb_StartY.Text, out y);
            double.TryParse(tb_Height.Text, out h);
            double.TryParse(tb_Width.Text, out w);

            // y 좌표계 upside down. 위단이 Up이니 - 를 붙여서 좌표계와 일치 시킴.
            y = (-y);

            // The typed x, y is the rectangle's top-left corner in the centred frame; e.g. x = 10,
            // y = 20 gives a margin of 315, 205.
            this.Process.Margin = new Thickness(Center.X + x, Center.Y + y, 0, 0);
            this.Process.Width = w;
            this.Process.Height = h;

            EllipesCheck();
        }


        /// <summary>
        /// 원 충돌 체크
        /// </summary>
        private void EllipesCheck()
        {
            double radius = Wafer.Width / 2 ;
            // realCenter sets a floor at y = -50: a rectangle whose top edge lies below it is
            // never counted as overlapping.
            double realCenter = 50;

            // Converts the rectangle into the centred y-up frame: top comes from flipping the
            // margin, and bottom is top minus height.
            Point processCenter = new Point(Process.Margin.Left + Process.Width / 2 - Center.X, Center.Y - (Process.Margin.Top + Process.Height / 2));
            double leftLine = Process.Margin.Left - Center.X;
            double topLine = Center.Y - Process.Margin.Top;
            double rightLine = leftLine + Process.Width;
            double bottomLine = topLine - Process.Height;

            tb_StartX_Copy.Text = string.Format("{0}", processCenter.X);
            tb_StartY_Copy.Text = string.Format("{0}", processCenter.Y);
            tb_Left.Text = string.Format("{0}", leftLine);
            tb_Right.Text = string.Format("{0}", rightLine);
            tb_Top.Text = string.Format("{0}", topLine);
            tb_Bottom.Text = string.Format("{0}", bottomLine);

            // When the rectangle straddles an axis, all its corners may lie outside the circle
            // while an edge still cuts it. The test therefore grows the rectangle by the radius on
            // every side and checks whether the origin falls inside. E.g. with radius 150, left
            // -20, right 20, top 200, bottom 170: outer bottom is 20, not below 0, so there is no
            // overlap.
            if ((leftLine <= 0 && 0 <= rightLine) || (bottomLine <= 0 && 0 <= topLine))
            {
                double outerLeft = leftLine - radius;
                double outerTop = topLine + radius;
                double outerRight = rightLine + radius;
                double outerBottom = bottomLine - radius;

                if (outerLeft < 0 && 0 < outerRight && outerBottom < 0 && 0 < outerTop)
                {
                    if (topLine < -realCenter)
                        Process.Fill = _uncollisionColor;
                    else
                    {
                        // CheckStartEndPosition runs only on a counted overlap, so the stored scan
                        // bounds keep their last values when the rectangle moves off the circle.
                        CheckStartEndPosition();
                        Process.Fill = _collisionColor;
                    }
                }
                else
                    Process.Fill = _uncollisionColor;
            }
            else
            {
                // Otherwise the rectangle sits within one quadrant, and overlap is judged by
                // whether any of its four corners lies in the circle.
                if (IsInPositionEllipse(leftLine, topLine) ||
                    IsInPositionEllipse(rightLine, topLine) ||
                    IsInPositionEllipse(leftLine, bottomLine) ||
                    IsInPositionEllipse(rightLine, bottomLine))
                {
                    if (topLine < -realCenter)
                        Process.Fill = _uncollisionColor;
                    else
                    {
                        CheckStartEndPosition();
                        Process.Fill = _collisionColor;
                    }
                }
                else
                    Process.Fill = _uncollisionColor;
            }
        }

        public bool IsInPositionEllipse(double x, double y)
        {
            double radius = Wafer.Width / 2;
            // Points exactly on the circle count as inside.
            if (Math.Pow(x, 2) + Math.Pow(y, 2) <= Math.Pow(radius, 2))
                return true;
            else
                return false;
        }

        private void button_Copy_Click(object sender, RoutedEventArgs e)
        {
            CalculateProcessLine();
        }

        public void CalculateProcessLine()
        {
            // Spacing in x between scan columns.
            double interval = 1;
            List<UIElement> deleteItemlist = new List<UIElement>();
            // Lines from the previous run are found by their Uid and removed after the loop, since
            // removing while enumerating Children would invalidate the enumerator.
            foreach(UIElement item in MainScreen.Children)
            {
                if(item.Uid == "Process")
                {
                    deleteItemlist.Add(item);
                }
            }

            for (int i = 0; i < deleteItemlist.Count; i++)
                MainScreen.Children.Remove(deleteItemlist[i]);

            int cnt = 0;
            List<Coord> dataArray = new List<Coord>();
            // Columns alternate direction: even ones run from _startY toward _endY, odd ones from
            // _endY back to _startY, so each column begins where the previous one ended. E.g.
            // _startX = -2, _endX = 0 gives columns at -2, -1 (reversed) and 0. An end outside the
            // circle is moved onto the circle edge on the same side of the x axis.
            for (double x = _startX; x <= _endX; x += interval)
            {
                if (cnt % 2 == 0)
                {
                    if (IsInPositionEllipse(x, _startY))
                    {
                        dataArray.Add(new Coord(ScanMode.JUMP, x, _startY));
                        if (IsInPositionEllipse(x, _endY))
                        {
                            dataArray.Add(new Coord(ScanMode.MARK, x, _endY));
                        }
                        else
                        {
                            double ellipseBottomY = GetEllipsPositionY(x, _endY);
                            dataArray.Add(new Coord(ScanMode.MARK, x, ellipseBottomY));
                        }
                    }
                    else
                    {
                        double ellipseTopY = GetEllipsPositionY(x, _startY);
                        dataArray.Add(new Coord(ScanMode.JUMP, x, ellipseTopY));

                        if (IsInPositionEllipse(x, _endY))
                        {
                            dataArray.Add(new Coord(ScanMode.MARK, x, _endY));
                        }
                        else
                        {
                            ellipseTopY = GetEllipsPositionY(x, _endY);
                            dataArray.Add(new Coord(ScanMode.MARK, x, ellipseTopY));
                        }
                    }
                }
                else
                {
                    if (IsInPositionEllipse(x, _endY))
                    {
                        dataArray.Add(new Coord(ScanMode.JUMP, x, _endY));
                        if (IsInPositionEllipse(x, _startY))
                        {
                            dataArray.Add(new Coord(ScanMode.MARK, x, _startY));
                        }
                        else
                        {
                            double ellipseBottomY = GetEllipsPositionY(x, _startY);
                            dataArray.Add(new Coord(ScanMode.MARK, x, ellipseBottomY));
                        }
                    }
                    else
                    {
                        double ellipseTopY = GetEllipsPositionY(x, _endY);
                        dataArray.Add(new Coord(ScanMode.JUMP, x, ellipseTopY));

                        if (IsInPositionEllipse(x, _startY))
                        {
                            dataArray.Add(new Coord(ScanMode.MARK, x, _startY));
                        }
                        else
                        {
                            ellipseTopY = GetEllipsPositionY(x, _startY);
                            dataArray.Add(new Coord(ScanMode.MARK, x, ellipseTopY));
                        }
                    }
                }
                cnt++;
            }

            // Each MARK is drawn as a line from the Y of the JUMP before it, so the list must keep
            // JUMP, MARK pairs in order.
            double jumpY = 0;

            textBox.Clear();
            foreach (Coord co in dataArray)
            {
                textBox.AppendText(string.Format("{0}, {1}, {2}\n", co.ScanMode, co.X, co.Y));

                if (co.ScanMode == ScanMode.JUMP)
                {
                    jumpY = co.Y;
                }
                else
                {
                    AddProcessLine(co.X, jumpY, co.Y);
                }
            }
        }


        /// <summary>
        /// Returns the circle's y at x, taking the upper half when y is zero or positive and the
        /// lower half when y is negative; e.g. radius 150, x = 90 gives ±120. For |x| greater than
        /// the radius, Math.Sqrt yields NaN.
        /// </summary>
        public double GetEllipsPositionY(double x, double y)
        {
            double radius = Wafer.Width / 2;

            double ellipseY = Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(x, 2));

            ellipseY = y < 0 ? -ellipseY : ellipseY;

            return ellipseY;
        }

        /// <summary>
        /// Draws a 1-pixel-wide vertical bar between two y values in the centred frame; its screen
        /// top is Center.Y minus the larger y. E.g. startY = -30, endY = 20 gives height 50 and top
        /// 225 + 30 - 50 = 205.
        /// </summary>
        public void AddProcessLine(double lineX, double startY, double endY)
        {
            Rectangle rectLine = new Rectangle();
            // Tag that CalculateProcessLine looks for when clearing earlier lines.
            rectLine.Uid = "Process";
            rectLine.VerticalAlignment = VerticalAlignment.Top;
            rectLine.HorizontalAlignment = HorizontalAlignment.Left;
            rectLine.Fill = _processColor;
            rectLine.Width = 1;

            if (startY < endY)
            {
                rectLine.Height = endY - startY;
                rectLine.Margin = new Thickness(Center.X + lineX, Center.Y - startY - rectLine.Height, 0, 0);
            }
            else
            {
                rectLine.Height = startY - endY;
                rectLine.Margin = new Thickness(Center.X + lineX, Center.Y - startY, 0, 0);
            }


            MainScreen.Children.Add(rectLine);
        }

        /// <summary>
        /// Finds where the scan region starts (left, top) and ends (right, bottom), shows it, and
        /// stores it in the scan-bound fields. The region is the part of the rectangle inside the
        /// circle and not below y = -50.
        /// </summary>
        public void CheckStartEndPosition()
        {
            double StartX;
            double StartY;
            double EndX;
            double EndY;
            double radius = Wafer.Width / 2;
            double realCenter = 50;
            
            double leftLine = Process.Margin.Left - Center.X;
            double topLine = Center.Y - Process.Margin.Top;
            double rightLine = leftLine + Process.Width;

            StartX = 0;
            StartY = 0;
            EndX = 0;
            EndY = 0;

            
            // StartX is the left end of the widest circle chord across the rectangle's rows. That
            // chord lies at the bottom edge when the rectangle is wholly above the x axis, spans
            // the full radius when the rectangle crosses the axis, and lies at the top edge when
            // it is wholly below. E.g. radius 150, top 100, height 50: bottom 50 gives -√20000 ≈
            // -141.421.
            if (topLine >= 0)
            {
                if (topLine - Process.Height > 0)
                {
                    StartX = -Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(topLine - Process.Height, 2));
                }
                else
                {
                    StartX = -Math.Sqrt(Math.Pow(radius, 2));
                }
                
            }
            else
            {
                StartX = -Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(topLine, 2));
            }

            // Both branches clamp the start to the rectangle's left edge whenever that edge lies
            // right of the chord end.
            if (leftLine < 0 && StartX < leftLine)
            {
                StartX = leftLine;
            }
            else if(leftLine >= 0 &&  StartX < leftLine)
            {
                StartX = leftLine;
            }


            // The start row is the top edge, capped at the circle's top.
            if (topLine > radius)
                StartY = radius;
            else
                StartY = topLine;




            if (topLine >= 0)
            {
                if (topLine - Process.Height > 0)
                {
                    EndX = Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(topLine - Process.Height, 2));
                }
                else
                {
                    EndX = Math.Sqrt(Math.Pow(radius, 2));
                }

            }
            else
            {
                EndX = Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(topLine, 2));
            }




           

            // The end is clamped to the right edge only when that edge is within the radius and
            // left of the chord end.
            if (rightLine <= radius  && rightLine < EndX)
            {
                EndX = rightLine;
            }

            // The end row is the bottom edge, capped at radius and then held at -realCenter so the
            // scan never goes below y = -50.
            if (topLine - Process.Height >= radius)
            {
                EndY = radius;
            }
            else
            {
                EndY = topLine - Process.Height;
            }

            if (realCenter < -(topLine - Process.Height))
            {
                EndY = -realCenter;
            }





            // These backgrounds turn red when the top edge or the left edge lies farther than the
            // radius from its axis.
            if (Math.Abs(topLine) > radius)
                label_Copy11.Background = _collisionColor;
            else
                label_Copy11.Background = _uncollisionColor;

            if (Math.Abs(leftLine) > radius)
                label_Copy12.Background = _collisionColor;
            else
                label_Copy12.Background = _uncollisionColor;



            // this. selects the marker elements, which the locals of the same names hide; the
            // markers show the start and end x and y on screen.
            this.StartX.Margin = new Thickness(Center.X + StartX, 0, 0, 0);
            this.StartY.Margin = new Thickness(0, Center.Y - StartY, 0, 0);
            this.EndX.Margin = new Thickness(Center.X + EndX, 0, 0, 0);
            this.EndY.Margin = new Thickness(0, Center.Y - EndY, 0, 0);


            tb_FirstXY.Text = string.Format("{0:f3}, {1:f3}", StartX, StartY);
            tb_LastXY.Text = string.Format("{0:f3}, {1:f3}", EndX, EndY);

            // Stored at full precision for CalculateProcessLine; only the displayed text is
            // rounded to three decimals.
            _startX = StartX;
            _startY = StartY;
            _endX = EndX;
            _endY = EndY;
        }

    }
}
