/*
 * Drives interactive layout of a busbar distribution network in AutoCAD. A Windows Forms message
 * filter catches mouse clicks and wheel turns while Draw is called with each drag point. Draw
 * records that point, and the click and wheel handlers act on it, so Draw must run before they
 * have a point. A left click pins the flying busbar, connects it to the nearest placed busbar and
 * starts a new flying busbar. Wheel turns change its load, and a right click ends the session. The
 * network, with its flying busbar, can be saved to and restored from indented JSON that carries
 * type names.
 */
using Autodesk.Windows;
using System.Windows.Media;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Collections.Generic;
using JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork.Model;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;

using Newtonsoft.Json;
using System.IO;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Properties;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.Ribbon.Utility.FastNetwork
{
    internal class NetworkDrawHandler
    {
        /// <summary>
        /// Root of the network: Save writes it, and CreateNetwork and RemoveFilter act on it.
        /// </summary>
        MainDistributionGenie mainBusbar = null;
        /// <summary>
        /// Busbar that takes wheel and click input. It starts as the root, so the first pin places
        /// the main busbar.
        /// </summary>
        DistributionGenie activeBusbar = null;
        EventMessageFilter filter = new EventMessageFilter();
        /// <summary>
        /// The left-button handlers hand this back. RemoveFilter clears it, so clicks get false
        /// once the session ends.
        /// </summary>
        bool bCaputerLeftButton = true;
        Point3d? jigPoint = null;

        /// <summary>
        /// Set while a wheel turn or fixed-box click is handled. Draw and further wheel events
        /// return at once while it is set, so they never act on a network that is mid-change.
        /// </summary>
        bool bButtonActivityIsInProcess = false;
        public NetworkDrawHandler(MainDistributionGenie network)
        {
            mainBusbar = network;
            activeBusbar = network;

            // Removing before adding keeps each handler subscribed only once.
            filter.OnLeftButtonDown -= Filter_OnLeftButtonDown;
            filter.OnLeftButtonDown += Filter_OnLeftButtonDown;

            filter.OnLeftButtonUp -= Filter_OnLeftButtonUp;
            filter.OnLeftButtonUp += Filter_OnLeftButtonUp;

            filter.OnRightButtonUp -= Filter_OnRightButtonUp;
            filter.OnRightButtonUp += Filter_OnRightButtonUp;

            filter.OnMouseWheel -= Filter_OnMouseWheel;
            filter.OnMouseWheel += Filter_OnMouseWheel;

            // The filter sees this thread's message loop until RemoveFilter takes it out.
            System.Windows.Forms.Application.AddMessageFilter(filter);
        }

        #region IO
        public void Save(string fileName)
        {
           
            var settings = new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                TypeNameHandling = TypeNameHandling.All,
                SerializationBinder = new NetworkTypeBinder()
            };
           
            string json = JsonConvert.SerializeObject(mainBusbar, settings);
            
            File.WriteAllText(fileName, json);

            // Reading the written text back runs it through the binder, so a rejected type throws
            // here, after the file is already written.
            JsonConvert.DeserializeObject<MainDistributionGenie>(json, settings);

        }
        public void Retrieve(string fileName)
        {
            var settings = new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                TypeNameHandling = TypeNameHandling.All,
                SerializationBinder = new NetworkTypeBinder()
            };
            if (!File.Exists(fileName))
                throw new FileNotFoundException(Resources.CompositeApplicationResource.resFileDoesNotExist, fileName);

            var json = File.ReadAllText(fileName);
            mainBusbar = JsonConvert.DeserializeObject<MainDistributionGenie>(json, settings);
            // The saved flying busbar becomes active again. When none was saved, the root is
            // active, as in a new session.
            activeBusbar = mainBusbar.FlyingBusbar;
            if (activeBusbar == null)
                activeBusbar = mainBusbar;
            // Paired with TransEntity2Position, which RemoveFilter calls before disposing the
            // parts.
            mainBusbar.TransPosition2Entity();
        }

        /// <summary>
        /// A network file may name only the network's own parts, their lists and points; any other
        /// type throws JsonSerializationException.
        /// </summary>
        private sealed class NetworkTypeBinder : Newtonsoft.Json.Serialization.DefaultSerializationBinder
        {
            public override System.Type BindToType(string assemblyName, string typeName)
            {
                var type = base.BindToType(assemblyName, typeName);
                if (!IsNetworkType(type))
                    throw new JsonSerializationException("Type is not allowed: " + typeName);
                return type;
            }

            private static bool IsNetworkType(System.Type type)
            {
                // Lists are checked by element type, so List<List<Point3d>> passes after two
                // recursions, while List<string> is rejected.
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    return IsNetworkType(type.GetGenericArguments()[0]);
                // A BasicGenie subclass from another assembly is refused even though it derives
                // from BasicGenie.
                return type == typeof(Point3d) || (typeof(BasicGenie).IsAssignableFrom(type) && type.Assembly == typeof(BasicGenie).Assembly);
            }
        }
        #endregion

        #region functions
        public DistributionBunch CreateNetwork()
        {    
            FunctionalBunch mainBusbarFunctionBunch = mainBusbar.GenerateFunctionalBunch();
            // Yields null when the generated bunch is not a DistributionBunch.
            return mainBusbarFunctionBunch as DistributionBunch;
        }

        public void RemoveFilter()
        {
            bCaputerLeftButton = false;
            // TransEntity2Position runs before DisposeAll, the reverse of the order Retrieve uses
            // after loading.
            mainBusbar.TransEntity2Position();
            mainBusbar.DisposeAll();
            System.Windows.Forms.Application.RemoveMessageFilter(filter);
        }
        #endregion

        #region events
        bool ProcessOnMouseWheel(Message m)
        {
            if (System.Windows.Forms.Control.ModifierKeys.HasFlag(System.Windows.Forms.Keys.Control))//Do not draw when it  is in Control mode
                return false;

            //Cannot change load for fixed busbars
            if (IsInsideFixedBusbarBox((Point3d)jigPoint))
                return true;

            if (activeBusbar == null)
                return true;
            if (activeBusbar.IsFixed)
                return true;

            // A negative WParam lowers the load; zero or positive raises it by one.
            if (m.WParam.ToInt64() < 0)
                activeBusbar.DecreamentLoad();
            else
                activeBusbar.IncreamentLoad(1);

            MoverCursor();
            return true;
        }

        bool Filter_OnMouseWheel(Message m)
        {
            if (bButtonActivityIsInProcess)
                return true;
            bool bret = false;
            bButtonActivityIsInProcess = true;
            try
            {
                // Any exception here ends the session through the catch, and the wheel message
                // then gets false.
                bret = ProcessOnMouseWheel(m);
            }
            catch
            {
                //if something wrong with dwg, re-zoom won't work, so remove filter
                RemoveFilter();
            }

            // Cleared after the catch as well, so a failure does not leave Draw blocked.
            bButtonActivityIsInProcess = false;
            return bret;
        }

        bool Filter_OnRightButtonUp(Message m)
        {
            // Ends the session; the click reports false.
            RemoveFilter();
            return false;
        }
        bool Filter_OnLeftButtonUp(Message m)
        {
            if (activeBusbar == null)
                return true;

            if (IsInsideFixedBusbarBox((Point3d)jigPoint)) //clicked inside fixed busbar, cycle the devices types
            {
                // Blocks Draw while the block type changes.
                bButtonActivityIsInProcess = true;
                var block = mainBusbar.GetPinBlock((Point3d)jigPoint);
                if (block != null)
                {
                    block.CycleBlockType();
                    MoverCursor();
                }
                bButtonActivityIsInProcess = false;

                return true;
                }

            // If Pin returns false, the network stays as it is and only the flag is returned.
            if (jigPoint != null && activeBusbar.Pin((Point3d)jigPoint))//pinned a busbar, If the busbar is main, then this is first pinning.
                {
                if (activeBusbar is MainDistributionGenie == false)//its just second or greater busbars to connect
                        {  
                        // GetTopNearestBusbar fills distances with candidates. The one with the
                        // least distance is taken, and on a tie the first one enumerated wins.
                        Dictionary<DistributionGenie, double> distances = new Dictionary<DistributionGenie, double>();
                        var busbar = mainBusbar.GetTopNearestBusbar((Point3d)jigPoint, distances);
                        if (busbar == null)
                            return true;//continue until, there is something to connect to 
                        var minDist = distances.Min(x => x.Value);
                        busbar = distances.Where(x => x.Value.Equals(minDist)).First().Key;
                       // The side depends on X alone. A pin at X 120 beside a block at X 100
                       // connects to the right; one at X 100 or less connects to the left.
                       bool Right = ((Point3d)jigPoint).X > busbar.Block.Position.X;
                        activeBusbar.Connect(busbar, Right);

                    }
                    // The pinned busbar is fixed, and a new one from CreateSubNetwork(3) becomes
                    // the flying busbar. It is stored on the root so Save keeps it.
                    activeBusbar.FixPosition();
                    activeBusbar = activeBusbar.CreateSubNetwork(3);
                    mainBusbar.FlyingBusbar = activeBusbar;
                    MoverCursor();
                }
                return bCaputerLeftButton;
            
        }
        /// <summary>
        /// Moves the pointer one pixel right and down, for example from (100, 200) to (101, 201).
        /// It is called after each change to the network.
        /// </summary>
        void MoverCursor()
        {
            var pt = Cursor.Position;
            Cursor.Position = new System.Drawing.Point(pt.X + 1, pt.Y + 1);
        }

        bool Filter_OnLeftButtonDown(Message m)
        {
            // Presses get the same flag as releases.
            return bCaputerLeftButton;
        }
        #endregion

        #region private helper

        private bool IsInsideFixedBusbarBox(Point3d pt)
        {
            // True whenever GetInsideExtents returns a busbar for the point.
            var bus = mainBusbar.GetInsideExtents(pt);
            return bus != null;
        }
        #endregion
        #region Draw

        public bool Draw(WorldDraw draw, Point3d dragPoint)
        {
            if (bButtonActivityIsInProcess)
                return true;
            // Stored for the click and wheel handlers, which use the last drawn point rather than
            // the message's coordinates.
            jigPoint = dragPoint;
            // The third argument tells DrawAll whether the point lies in a fixed busbar box.
            mainBusbar.DrawAll(draw, dragPoint, IsInsideFixedBusbarBox(dragPoint));
            return true;
        }
        #endregion
    }
}
