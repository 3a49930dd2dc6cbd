/*
 * Builds a simple 3D preview of an air handling unit in a Qdraw graphics model: a gray box sized
 * from the stored unit data, plus length, width and height dimensions, each made of a text label,
 * a dimension line and short end lines. CreateAHUGmModel is the entry point. It draws the box and
 * dimensions first, then passes the same model to CreateSystemConnectModel. Every coordinate is
 * derived from Length, Width and Height of the data object given to the constructor, taken as
 * half-extents around the origin where the box is added. The label height, Width/5, also sets
 * every offset.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Qdraw;

namespace SelvaLin
{
    public partial class GAHUDrawing
    {
        /// <summary>
        /// Source of Length, Width and Height for all geometry. It is set once by the constructor
        /// and read on every draw, with no null check, so a null argument fails only when drawing
        /// starts.
        /// </summary>
        private GenericAHUData m_genericAHUData;

        public GAHUDrawing(GenericAHUData genericAHUData)
        {
            m_genericAHUData = genericAHUData;
        }

        /// <summary>
        /// Fixed order: the box and its dimensions go into gmMain first, then the system
        /// connections are added to the same model.
        /// </summary>
        public void CreateAHUGmModel(Qdraw.C3dGmodel gmMain)
        {
            // Create AHU box
            CreateAHUBoxAndDimension(gmMain);

            // Create system connect model
            CreateSystemConnectModel(gmMain);
        }

        private void CreateAHUBoxAndDimension(Qdraw.C3dGmodel gmMain)
        {
            // The gap between the box and the dimension text equals two label heights.
            double offsetMultiple = 2;

            // The label height scales with the unit's width and every offset builds on it.
            // Example: Width 500 gives dLengthText 100, offset 200, and offsetOut 300 in the
            // height block.
            double dLengthText = m_genericAHUData.Width / 5;
            double offset = dLengthText * offsetMultiple;

            System.Drawing.Color theColor = System.Drawing.Color.Gray;// from here, this is used to specify color value
            // Passes the gray RGB components to the model before the box is added.
            gmMain.addSurfaceColor(theColor.R, theColor.G, theColor.B, 80);

            // The box is placed at the origin with X as its length axis and Z as up. The dimension
            // points below treat it as spanning ±Length/2, ±Width/2 and ±Height/2.
            C3dPoint Origin = new C3dPoint();
            Origin.set(0, 0, 0);

            C3dVector vecX = new C3dVector();
            vecX.set(1, 0, 0);

            C3dVector vecZ = new C3dVector();
            vecZ.set(0, 0, 1);

            // Create an AHU box
            gmMain.addBox(Origin, vecX, vecZ, m_genericAHUData.Length, m_genericAHUData.Width, m_genericAHUData.Height, (short)1, 0);

            // add dimension
            {
                // dimension of length
                C3dPoint textPointLength = new C3dPoint();
                // The length label lies in the plane y = -Width/2, below the box bottom by offset.
                // It reads along +X with its side toward -Y. With Height 1000 and offset 200, the
                // text point is z = -700.
                textPointLength.set(0, m_genericAHUData.Width / -2, m_genericAHUData.Height / -2 - offset);
                C3dVector vecText = new C3dVector();
                vecText.set(1, 0, 0);
                C3dVector vecSide = new C3dVector();
                vecSide.set(0, -1, 0);
                // The text is the Length value's default string form, with no unit or rounding
                // added here.
                String size = m_genericAHUData.Length.ToString();
                gmMain.addTextLine(textPointLength, vecText, vecSide, dLengthText, size, 0x00, 0x00, 0x00, (short)1);

                // The dimension line sits one label height below the text and spans the full
                // length. With Height 1000, offset 200 and dLengthText 100, it runs at z = -800
                // from x = -Length/2 to +Length/2.
                C3dPoint[] pointsLeft = new C3dPoint[2];
                C3dPoint textPointLeftDown = new C3dPoint();
                textPointLeftDown.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / -2, m_genericAHUData.Height / -2 - offset - dLengthText);
                C3dPoint textPointRightDown = new C3dPoint();
                textPointRightDown.set(m_genericAHUData.Length / 2, m_genericAHUData.Width / -2, m_genericAHUData.Height / -2 - offset - dLengthText);
                pointsLeft[0] = textPointLeftDown;
                pointsLeft[1] = textPointRightDown;
                gmMain.addPolyLine(pointsLeft, (short)1);

                {
                    // The +dLengthText and -dLengthText terms put the end line's ends one label
                    // height above and below the dimension line: z = -700 to -900 in the same
                    // example, at x = -Length/2.
                    C3dPoint[] pointsExtensionLineLeft = new C3dPoint[2];
                    C3dPoint textPointLeftDown1 = new C3dPoint();
                    textPointLeftDown1.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / -2, m_genericAHUData.Height / -2 - offset - dLengthText + dLengthText);
                    C3dPoint textPointLeftDown2 = new C3dPoint();
                    textPointLeftDown2.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / -2, m_genericAHUData.Height / -2 - offset - dLengthText - dLengthText);
                    pointsExtensionLineLeft[0] = textPointLeftDown1;
                    pointsExtensionLineLeft[1] = textPointLeftDown2;
                    gmMain.addPolyLine(pointsExtensionLineLeft, (short)1);
                }

                {
                    // Matching end line at x = +Length/2.
                    C3dPoint[] pointsExtensionLineRight = new C3dPoint[2];
                    C3dPoint textPointRightDown2 = new C3dPoint();
                    textPointRightDown2.set(m_genericAHUData.Length / 2, m_genericAHUData.Width / -2, m_genericAHUData.Height / -2 - offset - dLengthText + dLengthText);
                    C3dPoint textPointRightDown3 = new C3dPoint();
                    textPointRightDown3.set(m_genericAHUData.Length / 2, m_genericAHUData.Width / -2, m_genericAHUData.Height / -2 - offset - dLengthText - dLengthText);
                    pointsExtensionLineRight[0] = textPointRightDown2;
                    pointsExtensionLineRight[1] = textPointRightDown3;
                    gmMain.addPolyLine(pointsExtensionLineRight, (short)1);
                }
            }

            {
                // dimension of width
                C3dPoint textPointLength = new C3dPoint();
                // The width label lies in the left face plane (x = -Length/2), centred in Y and at
                // the same height as the length label. It reads toward -Y with its side toward -X.
                textPointLength.set(m_genericAHUData.Length / -2, 0, m_genericAHUData.Height / -2 - offset);
                C3dVector vecText = new C3dVector();
                vecText.set(0, -1, 0);
                C3dVector vecSide = new C3dVector();
                vecSide.set(-1, 0, 0);
                String size = m_genericAHUData.Width.ToString();
                gmMain.addTextLine(textPointLength, vecText, vecSide, dLengthText, size, 0x00, 0x00, 0x00, (short)1);

                // The width dimension line runs along Y from +Width/2 to -Width/2, at the same z
                // as the length dimension line.
                C3dPoint[] pointsLeft = new C3dPoint[2];
                C3dPoint textPointLeftUp = new C3dPoint();
                textPointLeftUp.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / 2, m_genericAHUData.Height / -2 - offset - dLengthText);
                C3dPoint textPointLeftDown = new C3dPoint();
                textPointLeftDown.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / -2, m_genericAHUData.Height / -2 - offset - dLengthText);
                pointsLeft[0] = textPointLeftUp;
                pointsLeft[1] = textPointLeftDown;
                gmMain.addPolyLine(pointsLeft, (short)1);

                {
                    // End lines at y = +Width/2 and y = -Width/2. The second one sits at the
                    // corner shared with the length dimension's left end line.
                    C3dPoint[] pointsExtensionLineLeft = new C3dPoint[2];
                    C3dPoint textPointLeftUp1 = new C3dPoint();
                    textPointLeftUp1.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / 2, m_genericAHUData.Height / -2 - offset - dLengthText + dLengthText);
                    C3dPoint textPointLeftUp2 = new C3dPoint();
                    textPointLeftUp2.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / 2, m_genericAHUData.Height / -2 - offset - dLengthText - dLengthText);
                    pointsExtensionLineLeft[0] = textPointLeftUp1;
                    pointsExtensionLineLeft[1] = textPointLeftUp2;
                    gmMain.addPolyLine(pointsExtensionLineLeft, (short)1);
                }

                {
                    C3dPoint[] pointsExtensionLineRight = new C3dPoint[2];
                    C3dPoint textPointRightDown2 = new C3dPoint();
                    textPointRightDown2.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / -2, m_genericAHUData.Height / -2 - offset - dLengthText + dLengthText);
                    C3dPoint textPointRightDown3 = new C3dPoint();
                    textPointRightDown3.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / -2, m_genericAHUData.Height / -2 - offset - dLengthText - dLengthText);
                    pointsExtensionLineRight[0] = textPointRightDown2;
                    pointsExtensionLineRight[1] = textPointRightDown3;
                    gmMain.addPolyLine(pointsExtensionLineRight, (short)1);
                }
            }
            {
                // dimension of height
                double offsetOut = offset * 1.5;

                // The height dimension stands beside the back face, beyond y = +Width/2, pushed
                // out by offsetOut = 1.5 × offset rather than placed below the box. Its text is
                // centred at z = 0 and reads upward.
                C3dPoint textPointLength = new C3dPoint();
                textPointLength.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / 2 + offsetOut, 0);
                C3dVector vecText = new C3dVector();
                vecText.set(0, 0, 1);
                C3dVector vecSide = new C3dVector();
                vecSide.set(-1, 0, 0);
                String size = m_genericAHUData.Height.ToString();
                gmMain.addTextLine(textPointLength, vecText, vecSide, dLengthText, size, 0x00, 0x00, 0x00, (short)1);

                // The vertical dimension line is one label height further out than the text and
                // runs from z = Height/2 to z = -Height/2. With Width 500, it lies at y = 250 +
                // 300 + 100 = 650.
                C3dPoint[] pointsLeft = new C3dPoint[2];
                C3dPoint textPointLeftUp = new C3dPoint();
                textPointLeftUp.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / 2 + offsetOut + dLengthText, m_genericAHUData.Height / 2);
                C3dPoint textPointLeftDown = new C3dPoint();
                textPointLeftDown.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / 2 + offsetOut + dLengthText, m_genericAHUData.Height / -2);
                pointsLeft[0] = textPointLeftUp;
                pointsLeft[1] = textPointLeftDown;
                gmMain.addPolyLine(pointsLeft, (short)1);

                // The top end line runs in Y across the dimension line, from one label height
                // beyond it back to the text's y. Example: y = 750 to 550 at z = Height/2.
                C3dPoint[] pointLeft = new C3dPoint[2];
                C3dPoint textPointLeftUp1 = new C3dPoint();
                textPointLeftUp1.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / 2 + offsetOut + dLengthText + dLengthText, m_genericAHUData.Height / 2);
                C3dPoint textPointLeftUp2 = new C3dPoint();
                textPointLeftUp2.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / 2 + offsetOut + dLengthText - dLengthText, m_genericAHUData.Height / 2);
                pointLeft[0] = textPointLeftUp1;
                pointLeft[1] = textPointLeftUp2;
                gmMain.addPolyLine(pointLeft, (short)1);

                {
                    // Same end line at the bottom, z = -Height/2.
                    C3dPoint[] pointsExtensionLineLeft = new C3dPoint[2];
                    C3dPoint textPointLeftUp32 = new C3dPoint();
                    textPointLeftUp32.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / 2 + offsetOut + dLengthText + dLengthText, m_genericAHUData.Height / -2);
                    C3dPoint textPointLeftUp42 = new C3dPoint();
                    textPointLeftUp42.set(m_genericAHUData.Length / -2, m_genericAHUData.Width / 2 + offsetOut + dLengthText - dLengthText, m_genericAHUData.Height / -2);
                    pointsExtensionLineLeft[0] = textPointLeftUp32;
                    pointsExtensionLineLeft[1] = textPointLeftUp42;
                    gmMain.addPolyLine(pointsExtensionLineLeft, (short)1);
                }
            }
        }
    }
}
