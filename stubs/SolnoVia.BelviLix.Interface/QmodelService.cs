// Stand-in for the product geometry model reader (SolnoVia.BelviLix.Interface, not served): the model is read as
// text, one "port id name x y z dx dy dz nx ny nz" line per connection port; other lines are geometry and skipped.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Media.Media3D;

namespace SolnoVia.BelviLix.Interface
{
    public class QmodelService
    {
        private readonly List<ConnectionPort> ports = new List<ConnectionPort>();

        public QmodelService(Stream model, string modelParameters)
        {
            if (model == null)
                return;
            model.Position = 0;
            var reader = new StreamReader(model);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var f = line.Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 12 || f[0] != "port")
                    continue;
                double D(int i) => double.Parse(f[i], CultureInfo.InvariantCulture);
                ports.Add(new ConnectionPort
                {
                    ID = int.Parse(f[1], CultureInfo.InvariantCulture),
                    Name = f[2],
                    Position = new Point3D(D(3), D(4), D(5)),
                    Direction = new Vector3D(D(6), D(7), D(8)),
                    Normal = new Vector3D(D(9), D(10), D(11)),
                });
            }
        }

        public List<ConnectionPort> GetConnectionPorts() => ports;
    }
}
