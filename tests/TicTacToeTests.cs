/*
 * Tests the tic-tac-toe form and board by driving them the way Windows Forms would. TestForm feeds
 * left-button mouse-down events into the form and paints it into a bitmap. MarkAt then reads marks
 * back from pixel colours. Board builds a TicTacToeBoard through InitBoard and then HitTest, so
 * the board tests also depend on HitTest placing marks. Cells are taken to be 50 pixels square,
 * and all indices run row by row.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace CSharpTicTacToe.Tests
{
    public class TicTacToeTests
    {
        // Clicks and paints the form the way Windows Forms does.
        private class TestForm : CSharpTicTacToe
        {
            public void ClickAt(int x, int y)
            {
                // Calling OnMouseDown directly needs no shown window; the event has one click and
                // zero wheel delta.
                this.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }

            public Bitmap PaintBoard()
            {
                Bitmap bitmap = new Bitmap(160, 160);
                // Disposing the Graphics before returning finishes the drawing on the bitmap.
                using (Graphics g = Graphics.FromImage(bitmap))
                    this.OnPaint(new PaintEventArgs(g, this.ClientRectangle));
                return bitmap;
            }
        }

        // A drawn cross covers the centre of its cell, a nought the middle of its left side.
        private static Mark MarkAt(Bitmap bitmap, int column, int row)
        {
            // The cell centre: column 2, row 1 gives (125, 75); a red channel below 200 counts as
            // ink.
            int x = column * 50 + 25;
            int y = row * 50 + 25;
            if (bitmap.GetPixel(x, y).R < 200)
                return Mark.XMark;
            // The centre is checked first, so a cross wins; for column 2, row 1 this samples (110,
            // 75).
            if (bitmap.GetPixel(x - 15, y).R < 200)
                return Mark.OMark;
            return Mark.Blank;
        }

        private static void AssertMarks(TestForm form, params Mark[] marks)
        {
            Bitmap bitmap = form.PaintBoard();
            // i % 3 is the column and i / 3 the row, so marks[5] is column 2, row 1.
            for (int i = 0; i < 9; i++)
                Assert.Equal(marks[i], MarkAt(bitmap, i % 3, i / 3));
        }

        // Places the marks given row by row, e.g. "XO.......", through HitTest.
        private static TicTacToeBoard Board(string marks)
        {
            TicTacToeBoard board = new TicTacToeBoard();
            board.InitBoard();
            for (int i = 0; i < 9; i++)
            {
                if (marks[i] != '.')
                    board.HitTest(i % 3 * 50 + 25, i / 3 * 50 + 25, marks[i] == 'X' ? Player.XPlayer : Player.OPlayer);
            }
            return board;
        }

        /// <summary>
        /// These short names let the expected grids read as three rows.
        /// </summary>
        const Mark X = Mark.XMark, O = Mark.OMark, _ = Mark.Blank;

        [Fact]
        public void ClicksDrawAlternateMarksAndClicksOutsideOrOnMarksChangeNothing()
        {
            TestForm form = new TestForm();
            form.ClickAt(25, 25);
            form.ClickAt(75, 120);
            // (200, 200) lies outside the grid, and the repeat click hits an occupied cell, so
            // neither click may pass the turn.
            form.ClickAt(200, 200);
            form.ClickAt(75, 120);

            AssertMarks(form, X, _, _, _, _, _, _, O, _);
            Assert.Equal(Player.XPlayer, form.m_Player);
        }

        [Fact]
        public void RestartMenuClearsTheBoardAndGivesCrossesTheMove()
        {
            TestForm form = new TestForm();
            form.ClickAt(25, 25);
            form.ClickAt(75, 75);
            form.ClickAt(125, 125);
            // The first menu item is expected to restart the game.
            form.Menu.MenuItems[0].PerformClick();
            AssertMarks(form, _, _, _, _, _, _, _, _, _);

            form.ClickAt(75, 25);
            AssertMarks(form, _, X, _, _, _, _, _, _, _);
        }

        [Fact]
        public void HitTestBandEdgesAndMarkedSpaces()
        {
            TicTacToeBoard board = Board("XX.......");

            // A marked space keeps its first mark, so the top row still goes to crosses.
            Assert.Equal(Positions.TopLeft, board.HitTest(50, 50, Player.OPlayer));
            Assert.Equal(Positions.TopRight, board.HitTest(101, 0, Player.XPlayer));
            Assert.Equal(Player.XPlayer, board.EvaluateGame());

            // These edges show the bands: 0–50, 51–100 and 101–150, so -1 and 151 fall outside.
            Assert.Equal(Positions.MiddleCenter, board.HitTest(51, 100, Player.OPlayer));
            Assert.Equal(Positions.Unknown, board.HitTest(151, 10, Player.OPlayer));
            Assert.Equal(Positions.Unknown, board.HitTest(10, 151, Player.OPlayer));
            Assert.Equal(Positions.Unknown, board.HitTest(-1, 10, Player.OPlayer));
        }

        [Fact]
        public void EvaluateGameFindsTheFullLine()
        {
            // A column of crosses, a middle row of noughts, and an anti-diagonal; a full board
            // with no line gives null.
            Assert.Equal(Player.XPlayer, Board("XO.XO.X..").EvaluateGame());
            Assert.Equal(Player.OPlayer, Board("X.XOOOX..").EvaluateGame());
            Assert.Equal(Player.OPlayer, Board("XXO.O.OX.").EvaluateGame());
            Assert.Null(Board("XOXXOOOXX").EvaluateGame());
        }
    }
}
