/*
 * Runs a windowed noughts-and-crosses game on a 150-pixel grid of three by three spaces. The form
 * owns one board value, and the board owns an array of space structs indexed [column, row], each
 * holding its mark and the pixel rectangle it draws in. A mouse click goes to the board's hit
 * test, which finds the space under the point and marks it for the player to move. The form then
 * flips the turn, repaints and asks the board for a completed line. InitBoard must run before any
 * hit test or render, because the array starts null.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace CSharpTicTacToe
{
    /// <summary>
    /// XPlayer is the zero value, so a fresh m_Player field starts with crosses to move.
    /// </summary>
    public enum Player
    {
        XPlayer,
        OPlayer
    }

    public enum Mark
    {
        XMark,
        OMark,
        /// <summary>
        /// Blank is not the zero value, so a default BoardSpace holds XMark; InitBoard and
        /// ClearBoard set Blank explicitly.
        /// </summary>
        Blank
    }

    public enum Positions
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
        /// <summary>
        /// Returned by HitTest for a point outside every band; no space is marked then.
        /// </summary>
        Unknown
    }

    public struct BoardSpace
    {
        public BoardSpace(Mark mark, int left, int top, int right, int bottom)
        {
            m_mark = mark;
            m_bottom = bottom;
            m_right = right;
            m_top = top;
            m_left = left;
        }

        /// <summary>
        /// Only a blank space takes a mark, so clicking an occupied space changes nothing. Called
        /// on an array element, it changes that element in place, because array element access
        /// yields a variable rather than a copy.
        /// </summary>
        public void SetMark(Player player)
        {
            if (this.m_mark == Mark.Blank)
            {
                if (player == Player.XPlayer)
                    this.m_mark = Mark.XMark;
                else
                    this.m_mark = Mark.OMark;
            }
        }

        /// <summary>
        /// Blank draws nothing, X draws both diagonals of the rectangle, and O draws the ellipse
        /// inscribed in it. The pen is created and disposed on each call.
        /// </summary>
        public void Render(Graphics g)
        {
            Pen pen = new Pen(Color.FromArgb(170, Color.Black), 3);

            switch (this.m_mark)
            {
                case Mark.XMark:
                    g.DrawLine(pen, this.m_left, this.m_top, this.m_right, this.m_bottom);
                    g.DrawLine(pen, this.m_left, this.m_bottom, this.m_right, this.m_top);
                    break;

                case Mark.OMark:
                    int width = this.m_right - this.m_left;
                    int height = this.m_bottom - this.m_top;

                    g.DrawEllipse(pen, this.m_left, this.m_top, width, height);
                    break;
            }
            pen.Dispose();
        }

        /// <summary>
        /// Public so that ClearBoard can reset the mark directly without going through SetMark.
        /// </summary>
        public Mark m_mark;
        public int m_top;
        public int m_left;
        public int m_right;
        public int m_bottom;
    }

    public struct TicTacToeBoard
    {
        /// <summary>
        /// Stays null until InitBoard; copies of the board struct share this one array.
        /// </summary>
        private BoardSpace[,] m_BoardSpaces;

        public void InitBoard()
        {
            // Each space is a 30-pixel square centred in its own 50-pixel hit-test band.
            m_BoardSpaces = new BoardSpace[3, 3];
            for (int x = 0; x < 3; x++)
            {
                // Example: column 1, row 2 spans left 60, top 110, right 90, bottom 140.
                for (int y = 0; y < 3; y++)
                    m_BoardSpaces[x, y] = new BoardSpace(Mark.Blank, x * 50 + 10, y * 50 + 10, x * 50 + 40, y * 50 + 40);
            }
        }

        /// <summary>
        /// Resets only the marks and keeps the rectangles, so InitBoard must already have run.
        /// </summary>
        public void ClearBoard()
        {
            for (int x = 0; x < 3; x++)
            {
                for (int y = 0; y < 3; y++)
                    m_BoardSpaces[x, y].m_mark = Mark.Blank;
            }
        }

        /// <summary>
        /// Returns the player whose marks fill a row, a column or a diagonal, or null while no line
        /// is full.
        /// </summary>
        public Player? EvaluateGame()
        {
            BoardSpace[,] spaces = this.m_BoardSpaces;
            // Checks the main diagonal, then the one from [2,0] to [0,2]; ?? tries the second only
            // when the first yields null.
            Player? winner = LineOwner(spaces[0, 0], spaces[1, 1], spaces[2, 2]) ?? LineOwner(spaces[2, 0], spaces[1, 1], spaces[0, 2]);

            // column i, then row i
            for (int i = 0; i < 3 && winner == null; i++)
                winner = LineOwner(spaces[i, 0], spaces[i, 1], spaces[i, 2]) ?? LineOwner(spaces[0, i], spaces[1, i], spaces[2, i]);
            // Example: crosses on [0,1], [1,1] and [2,1] fill the middle row, found at i = 1 by
            // the second call. A full board with no line also returns null.
            return winner;
        }

        /// <summary>
        /// Null when the first space is blank or when any mark differs from it; otherwise the owner
        /// of the shared mark.
        /// </summary>
        private static Player? LineOwner(BoardSpace a, BoardSpace b, BoardSpace c)
        {
            if (a.m_mark == Mark.Blank || a.m_mark != b.m_mark || a.m_mark != c.m_mark)
                return null;
            return a.m_mark == Mark.XMark ? Player.XPlayer : Player.OPlayer;
        }

        /// <summary>
        /// Counts the spaces that hold no mark yet.
        /// </summary>
        public int CountBlanks()
        {
            int blanks = 0;
            // foreach yields copies of the structs, which is enough here because they are only
            // read.
            foreach (BoardSpace space in this.m_BoardSpaces)
            {
                if (space.m_mark == Mark.Blank)
                    blanks++;
            }
            return blanks;
        }

        /// <summary>
        /// Bands are 0–50, 51–100 and 101–150 inclusive on each axis; x picks the column and y the
        /// row. Example: (75, 120) falls in column 1, row 2, so it marks [1,2] and returns
        /// BottomCenter. It returns the position even when the space was already taken, so the
        /// result alone does not show whether a mark was placed.
        /// </summary>
        public Positions HitTest(int x, int y, Player player)
        {
            if (x >= 0 && x <= 50)
            {
                if (y >= 0 && y <= 50)
                {
                    this.m_BoardSpaces[0, 0].SetMark(player);
                    return Positions.TopLeft;
                }
                else if (y >= 51 && y <= 100)
                {
                    this.m_BoardSpaces[0, 1].SetMark(player);
                    return Positions.MiddleLeft;
                }
                else if (y >= 101 && y <= 150)
                {
                    this.m_BoardSpaces[0, 2].SetMark(player);
                    return Positions.BottomLeft;
                }
                else
                    return Positions.Unknown;
            }
            else if (x >= 51 && x <= 100)
            {
                if (y >= 0 && y <= 50)
                {
                    this.m_BoardSpaces[1, 0].SetMark(player);
                    return Positions.TopCenter;
                }
                else if (y >= 51 && y <= 100)
                {
                    this.m_BoardSpaces[1, 1].SetMark(player);
                    return Positions.MiddleCenter;
                }
                else if (y >= 101 && y <= 150)
                {
                    this.m_BoardSpaces[1, 2].SetMark(player);
                    return Positions.BottomCenter;
                }
                else
                    return Positions.Unknown;
            }
            else if (x >= 101 && x <= 150)
            {
                if (y >= 0 && y <= 50)
                {
                    this.m_BoardSpaces[2, 0].SetMark(player);
                    return Positions.TopRight;
                }
                else if (y >= 51 && y <= 100)
                {
                    this.m_BoardSpaces[2, 1].SetMark(player);
                    return Positions.MiddleRight;
                }
                else if (y >= 101 && y <= 150)
                {
                    this.m_BoardSpaces[2, 2].SetMark(player);
                    return Positions.BottomRight;
                }
                else
                    return Positions.Unknown;
            }
            else  
                return Positions.Unknown;
        }

        public void Render(Graphics g)
        {
            // draw the gray lines that separate the board
            Pen pen = new Pen(Color.FromArgb(170, Color.Black), 5);
            // The separators sit at 50 and 100, on the edges of the hit-test bands.
            g.DrawLine(pen, 1, 50, 150, 50);
            g.DrawLine(pen, 50, 1, 50, 150);
            g.DrawLine(pen, 1, 100, 150, 100);
            g.DrawLine(pen, 100, 1, 100, 150);
            pen.Dispose();

            //let each board space render the marks that apply to them
            for (int x = 0; x < 3; x++)
            {
                for (int y = 0; y < 3; y++)
                    m_BoardSpaces[x, y].Render(g);
            }
        }
    }

    public class CSharpTicTacToe : Form
    {
        /// <summary>
        /// InitBoard runs here, before the window can paint or receive clicks.
        /// </summary>
        public CSharpTicTacToe()
        {
            this.Text = "Tic Tac Toe";
            this.m_board.InitBoard();

            // The menu sits outside the client area, so the grid keeps its place.
            this.Menu = new MainMenu(new MenuItem[] { new MenuItem("Restart", new EventHandler(this.Restart)) });
        }

        /// <summary>
        /// Also used after a win, so every game starts with crosses.
        /// </summary>
        private void Restart(System.Object sender, EventArgs e)
        {
            this.m_Player = Player.XPlayer;
            this.m_board.ClearBoard();
            this.Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Taken before the hit test. An unchanged count afterwards means SetMark refused an
            // occupied space.
            int blanks = this.m_board.CountBlanks();
            Positions pos = this.m_board.HitTest(e.X, e.Y, m_Player);

            // A click outside the grid, or on a space that is already marked, places nothing and
            // leaves the turn with the same player.
            if (pos == Positions.Unknown || this.m_board.CountBlanks() == blanks)
                return;

            //switch the player
            if (m_Player == Player.XPlayer)
                m_Player = Player.OPlayer;
            else
                m_Player = Player.XPlayer;

            // Only queues a repaint; the screen stays unchanged until the next paint message.
            this.Invalidate();

            // Update paints the winning mark before the message, then a new game starts.
            Player? winner = this.m_board.EvaluateGame();
            if (winner != null)
            {
                this.Update();
                MessageBox.Show(winner == Player.XPlayer ? "Crosses win!" : "Noughts win!", this.Text);
                // Clears the board and hands the next turn back to crosses.
                this.Restart(this, EventArgs.Empty);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Set before any drawing, so the lines and ellipses are smoothed.
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // Repaints the whole client area in near-opaque white, which erases old marks before
            // the board draws.
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(250, Color.White)))
                g.FillRectangle(brush, this.ClientRectangle);
            m_board.Render(g);
        }

        public static void Main()
	    {
		    // Blocks until the form closes.
		    Application.Run(new CSharpTicTacToe());
	    }

        /// <summary>
        /// Holds the player whose mark the next valid click places.
        /// </summary>
        public Player m_Player;
        /// <summary>
        /// A struct field that is not readonly, so calls such as m_board.InitBoard() change the
        /// stored value itself.
        /// </summary>
        private TicTacToeBoard m_board;
    }
}
