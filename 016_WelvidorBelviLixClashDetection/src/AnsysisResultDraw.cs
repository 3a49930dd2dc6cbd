/*
 * Draws flat-coloured analysis results on solid faces in one Revit view, through that view's
 * SpatialFieldManager. The constructor gets or creates the manager. It also registers one result
 * schema for each name in the supplied map of names to display styles, and records each schema's
 * index. PaintSolidInView looks up those indices and returns one primitive index per face, so
 * callers can later remove results one at a time, in batches, or all at once.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;

namespace Welvidor.BelviLix.ClashDetection;

public class AnsysisResultDraw
{
	private View m_view;

	private SpatialFieldManager m_sfm;

	/// <summary>
	/// Maps each schema name to its display style id; if the map is null or empty, no manager is
	/// obtained and the constructor throws.
	/// </summary>
	private Dictionary<string, ElementId> m_AVFSchemaNameToStyleIds;

	private Dictionary<string, int> m_AVFSchemaNameToSchemaIds;

	public AnsysisResultDraw(View view, Dictionary<string, ElementId> AVFSchemaNameToStyleIds)
	{
		m_view = view;
		m_AVFSchemaNameToStyleIds = AVFSchemaNameToStyleIds;
		m_AVFSchemaNameToSchemaIds = new Dictionary<string, int>();
		SpatialFieldManager spatialFieldManager = GetSpatialFieldManager(m_view);
		m_sfm = spatialFieldManager;
		// GetSpatialFieldManager has already run and filled the schema index map by this point.
		if (m_view == null || spatialFieldManager == null)
		{
			throw new System.Exception("Error of ClashDrawInView");
		}
	}

	/// <summary>
	/// Any exception from the manager is swallowed, so a stale index does nothing.
	/// </summary>
	public void RemoveResult(int id)
	{
		try
		{
			m_sfm.RemoveSpatialFieldPrimitive(id);
		}
		catch (System.Exception)
		{
		}
		System.GC.KeepAlive(this);
	}

	public void RemoveResults(List<int> ids)
	{
		if (ids == null)
		{
			return;
		}
		foreach (int id in ids)
		{
			try
			{
				m_sfm.RemoveSpatialFieldPrimitive(id);
			}
			catch (System.Exception)
			{
			}
		}
		System.GC.KeepAlive(this);
	}

	public void RemoveAllResults()
	{
		m_sfm.Clear();
		System.GC.KeepAlive(this);
	}

	public List<int> PaintSolidInView(FaceArray faces, string AVFSchemaName, double value)
	{
		if (m_view == null || m_sfm == null)
		{
			return null;
		}
		// A name not registered during construction gives null, not an empty list.
		if (!m_AVFSchemaNameToSchemaIds.ContainsKey(AVFSchemaName))
		{
			System.GC.KeepAlive(this);
			return null;
		}
		int schemaIndex = m_AVFSchemaNameToSchemaIds[AVFSchemaName];
		List<int> primitiveIndices = new List<int>();
		Transform identity = Transform.Identity;
		foreach (Face face in faces)
		{
			int primitiveIndex = m_sfm.AddSpatialFieldPrimitive(face, identity);
			List<UV> uvPoints = new List<UV>();
			// Each face gets a single domain point, at the minimum of its UV bounding box, which
			// carries the one value; schemaIndex selects the display style.
			BoundingBoxUV boundingBox = face.GetBoundingBox();
			uvPoints.Add(boundingBox.Min);
			FieldDomainPointsByUV pnts = new FieldDomainPointsByUV(uvPoints);
			List<ValueAtPoint> valuesAtPoints = new List<ValueAtPoint>();
			List<double> pointValues = new List<double>();
			pointValues.Add(value);
			valuesAtPoints.Add(new ValueAtPoint(pointValues));
			FieldValues values = new FieldValues(valuesAtPoints);
			m_sfm.UpdateSpatialFieldPrimitive(primitiveIndex, pnts, values, schemaIndex);
			primitiveIndices.Add(primitiveIndex);
		}
		System.GC.KeepAlive(this);
		return primitiveIndices;
	}

	public View GetView()
	{
		return m_view;
	}

	private SpatialFieldManager GetSpatialFieldManager(View view)
	{
		if (view == null)
		{
			return null;
		}
		if (m_AVFSchemaNameToStyleIds != null && m_AVFSchemaNameToStyleIds.Count != 0)
		{
			if (m_AVFSchemaNameToSchemaIds == null)
			{
				m_AVFSchemaNameToSchemaIds = new Dictionary<string, int>();
			}
			SpatialFieldManager spatialFieldManager = SpatialFieldManager.GetSpatialFieldManager(view);
			if (spatialFieldManager == null)
			{
				// The 1 is the number of measurements per point, matching the single value written
				// for each face.
				spatialFieldManager = SpatialFieldManager.CreateSpatialFieldManager(view, 1);
			}
			// Reuses schemas already registered under a wanted name, so building a second instance
			// for the same view adds no duplicates; the scan stops once every name has a match.
			using (IEnumerator<int> enumerator = spatialFieldManager.GetRegisteredResults().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					int current = enumerator.Current;
					AnalysisResultSchema resultSchema = spatialFieldManager.GetResultSchema(current);
					if (!(resultSchema != null))
					{
						continue;
					}
					if (m_AVFSchemaNameToStyleIds.ContainsKey(resultSchema.Name) && !m_AVFSchemaNameToSchemaIds.ContainsKey(resultSchema.Name))
					{
						m_AVFSchemaNameToSchemaIds.Add(resultSchema.Name, current);
					}
					if (m_AVFSchemaNameToStyleIds.Count == m_AVFSchemaNameToSchemaIds.Count)
					{
						break;
					}
				}
			}
			// Each name still without a match gets a new schema, using the key as both name and
			// description and the mapped style.
			foreach (KeyValuePair<string, ElementId> item in m_AVFSchemaNameToStyleIds)
			{
				if (!m_AVFSchemaNameToSchemaIds.ContainsKey(item.Key))
				{
					AnalysisResultSchema analysisResultSchema = new AnalysisResultSchema(item.Key, item.Key);
					analysisResultSchema.AnalysisDisplayStyleId = item.Value;
					int schemaIndex = spatialFieldManager.RegisterResult(analysisResultSchema);
					m_AVFSchemaNameToSchemaIds.Add(item.Key, schemaIndex);
				}
			}
			System.GC.KeepAlive(this);
			return spatialFieldManager;
		}
		System.GC.KeepAlive(this);
		return null;
	}
}
