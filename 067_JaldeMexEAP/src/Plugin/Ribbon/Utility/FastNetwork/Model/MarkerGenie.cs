/*
 * Wraps a small circle as a marker drawn with a busbar; Origin acts as an offset from whatever
 * point the marker is given. While drawing, an unfixed marker follows the drag point plus that
 * offset, and a fixed one keeps its last centre. RePosition always moves the centre to the given
 * point plus the offset. The Trans methods copy the centre to and from EntityPosition.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram;
using System.Runtime.Serialization;
using System.Linq;

namespace JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork.Model
{
    [DataContract]
    /// <summary>
    /// 这个Class唯一的作用是放一个可以被纯在自身Data和存数据的Marker
    /// 当前唯一的应用在DistributionGenie里面的List<MarkerGenie>
    /// </summary>
    public class MarkerGenie : BasicGenie
    {
        // 引入这个类是为了解决一个问题：在DetailedPerview里面Draw Polyline有问题，
        // 第一：不能精确的捕捉到
        // 第二：不知为什么，程序无法写入Polyline的VertextCount（返回的值为0）
        // 所以用一个带有自身数据的圆形代替PolyLine
        public Circle Marker
        {
            // Backed by BaseEntity, so Marker is null whenever BaseEntity is not a Circle. The
            // setter is private and used only by the constructor.
            get { return BaseEntity as Circle; }
            private set { BaseEntity = value; }
        }

        public MarkerGenie(Point3d origin)
        {
            // The origin is also the circle's first centre. The radius is 5 and the colour index
            // is fixed.
            Origin = origin;

            Marker = new Circle();
            Marker.Center = Origin;
            Marker.Radius = 5;
            Marker.ColorIndex = 4;
        }

        public override bool WorldDraw(WorldDraw draw, Point3d dp, bool bDrawOnlyFixed)
        {
            if (Marker!=null) 
            {
                if (!IsFixed)
                {
                    // For example, an offset of (10, -20, 0) and a drag point of (100, 100, 0)
                    // draw the centre at (110, 80, 0).
                    var tmpPosition = new Point3d(dp.X + Origin.X, dp.Y + Origin.Y, dp.Z + Origin.Z);
                    Marker.Center = tmpPosition;
                }
                draw.Geometry.Draw(Marker);
            }
            // Always reports true, whether or not a circle was drawn.
            return true;
        }

        public override void RePosition(Point3d dp)
        {
            var newPostion = new Point3d(dp.X + Origin.X, dp.Y + Origin.Y, dp.Z + Origin.Z);
            Marker.Center = newPostion;
        }

        public override void TransEntity2Position()
        {
            if (null != Marker)
            {
                EntityPosition = new Point3d(Marker.Center.ToArray());
            }
        }

        public override void TransPosition2Entity()
        {
            if (null != Marker)
            {
                Marker.Center = EntityPosition;
            }
        }

    }
}
