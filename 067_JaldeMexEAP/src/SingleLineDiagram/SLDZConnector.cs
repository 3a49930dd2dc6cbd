/*
 * Draws a connector between two components as a dynamic block whose shape comes from its end
 * points rather than from a placement point. UpdateConnector picks one of five Visibility1 states
 * (single, single vertical, two, three or four line) from the direction and lengths between
 * startPt and endPt. It then writes the matching distance parameters to the block. Attributes are
 * written and read as they are, without the suffix or engine-form conversion that the other
 * components apply.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.SingleLineDiagram.Model.Base;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using JaldeMex.EAP.SingleLineDiagram.Model.Connectors;
using System;
using System.Linq.Expressions;

namespace JaldeMex.EAP.SingleLineDiagram
{
    class SLDZConnector : SLDComponent
    {
        /// <summary>
        /// These are the names of the connector block's Visibility1 states, which UpdateConnector
        /// writes and compares against.
        /// </summary>
        private static readonly string singleLine = "SingleLine";
        private static readonly string singleVerticalLine = "SingleVerticalLine";
        private static readonly string twoLine = "TwoLine";
        private static readonly string threeLine = "ThreeLine";
        private static readonly string fourLine = "FourLine";
        private static double RAD_270 = 4.71239;
        private static double RAD_90 = 1.5708;
        /// <summary>
        ///  contructor wiht comp
        /// </summary>
        /// <param name="comp">comp to visualise</param>
        public SLDZConnector(ConnectorComponent comp) : base(comp)
        {
        }

        override internal void UpdateAttribute(Database db, string attName, string attVal, bool bAddSuffix)
        {
            // The value is written as given: bAddSuffix is ignored, and with no id check
            // AttributeId must hold a value.
            Utils.Instance.Dwg.UpdateAttribute(db, AttributeId.Value, attName, attVal);
        }


        override internal void UpdateDefaultValues()
        {
        }

        /// <summary>
        /// A connector is drawn between its ends by UpdateConnector, not placed at a point: nothing to draw here.
        /// </summary>
        internal override Point3dCollection Draw(Database db, FunctionalBunch fb, Point3d pt)
        {
            return new Point3dCollection();
        }


        /// <summary>
        /// Get all Att for Connector
        /// </summary>
        /// <param name="db">database</param>
        override internal void UpdateProperties(Database db)
        {
            if (!AttributeId.HasValue)
                return;

            // Unlike the other components, the attributes are not passed through MigrateToEngine
            // before they are copied.
            var atts = Utils.Instance.Dwg.GetAttributes(db, AttributeId.Value);

            AttributeToProperty(atts);
        }

        /// <summary>
        /// Update connector in DWG
        /// </summary>
        /// <param name="db">database to update</param>
        /// <param name="connectorId">ObjectID of connector</param>
        /// <param name="startPt">start point of connector</param>
        /// <param name="endPt">block point of connector</param>
        /// <returns>true if updated</returns>
        public bool UpdateConnector(Database db, ObjectId connectorId, Point2d startPt, Point2d endPt)
        {
            var vector = startPt.GetVectorTo(endPt);
            var radians = vector.Angle;
            // The direction is rounded to whole degrees. Only exactly 90 or 270 counts as
            // vertical, and every other angle, diagonals included, takes the horizontal branch.
            var angle = Math.Round(180.0 * radians / Math.PI);
            //get lenghts
            double lenghtX = Math.Abs(startPt.X - endPt.X);
            double lenghtY = Math.Abs(startPt.Y - endPt.Y);

            double HorDist = 0.0;
            double VerDist = 0.0;
            double TotHorDist = 0.0;
            double TotVerDist = 0.0;

            // Get Source Component Position
            bool isLeft = (Math.Sign(startPt.X - endPt.X) == -1) ? false : true;
            bool isTop = (Math.Sign(startPt.Y - endPt.Y) == 1) ? true : false;

            var visibility = threeLine;//by  default

            if ((angle.Equals(90.0) || angle.Equals(270.0)))
            {
                // Ends within 0.05 horizontally count as a straight vertical run. For example,
                // start (0,0) and end (0,10) give angle 90 with the start not on top, so
                // SingleLine with VerDist 10 and TotVerDist 15. With the start above the end, the
                // state becomes SingleVerticalLine.
                if (Math.Round(lenghtX, 1).Equals(0.0))//single line
                {
                    visibility = singleLine;
                    if (isTop)
                        visibility = singleVerticalLine;
                    VerDist = lenghtY;
                    TotVerDist = lenghtY + (lenghtY * 0.5);
                }
                else //three line
                {
                    // This is a vertical run with a horizontal offset, so the vertical distance is
                    // half the height, leaving room for the horizontal leg.
                    VerDist = lenghtY/2;
                    TotVerDist = lenghtY;
                    HorDist = lenghtX;
                    TotHorDist = lenghtX + (lenghtX * 0.5);
                }
            }
            else //angle == 0 or 180
            {
                // A height difference that rounds to 1.0 selects TwoLine, with totals eleven times
                // the lengths. For example, lengths of 20 by 1 give TotHorDist 220 and TotVerDist
                // 11.
                if (Math.Round(lenghtY, 1).Equals(1.0)) //two line
                {
                    visibility = twoLine;
                    VerDist = lenghtY;
                    TotVerDist = lenghtY + (lenghtY * 10);
                    HorDist = lenghtX;
                    TotHorDist = lenghtX + (lenghtX * 10);
                }
                else
                {
                    // A start below or level with the end gives ThreeLine. A start above gives
                    // FourLine, with VerDist an eighth of the height and HorDist half the width,
                    // so lengths of 20 by 8 give VerDist 1, HorDist 10, TotHorDist 20 and
                    // TotVerDist 8.
                    if (!isTop)
                    {
                        visibility = threeLine;
                        VerDist = lenghtY/2;
                        TotVerDist = lenghtY;
                        HorDist = lenghtX;
                        TotHorDist = lenghtX + (lenghtX * 0.5);
                    }
                    else
                    {
                        visibility = fourLine;
                        VerDist = lenghtY / 8;
                        TotVerDist = lenghtY;
                        HorDist = lenghtX / 2;
                        TotHorDist = lenghtX;
                    }
                }
            }

            Utils.Instance.Dwg.UpdateDynamicProperty(db, connectorId, @"Visibility1", visibility);
            Utils.Instance.Dwg.UpdateDynamicProperty(db, connectorId, "VerDist1", VerDist);
            // A start at or right of the end selects RIGHT, otherwise LEFT.
            Utils.Instance.Dwg.UpdateDynamicProperty(db, connectorId, "HorLookUp", isLeft ? "RIGHT"  : "LEFT");
            if (visibility.Equals(singleVerticalLine,StringComparison.CurrentCultureIgnoreCase))
            {
                // VerticalUp is only written for the SingleVerticalLine state.
                Utils.Instance.Dwg.UpdateDynamicProperty(db, connectorId, "VerticalUp", VerDist);
            }
            // The horizontal parameters are skipped when HorDist rounds to 0, which holds for both
            // single-line states since they never set it.
            if (Math.Round(HorDist,1) > 0)
            {
                Utils.Instance.Dwg.UpdateDynamicProperty(db, connectorId, "HorDist1", HorDist);
                Utils.Instance.Dwg.UpdateDynamicProperty(db, connectorId, "TotHorDist", TotHorDist);
            }
            Utils.Instance.Dwg.UpdateDynamicProperty(db, connectorId, "TotVerDist", TotVerDist);

            if (visibility.Equals(fourLine, StringComparison.CurrentCultureIgnoreCase) || visibility.Equals(threeLine, StringComparison.CurrentCultureIgnoreCase))
            {
                // The three- and four-line states get a second vertical distance equal to the
                // total vertical distance.
                Utils.Instance.Dwg.UpdateDynamicProperty(db, connectorId, "VerDist2", TotVerDist);
            }
            return true;
        }

    }
}
