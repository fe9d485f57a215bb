/*
 * Projects the horizontal scene position of tracked transforms onto a segment on a map. The scene
 * x range (min, reference, max) maps to a segment through m_MapReference along m_MapDirection.
 * That segment is scaled by m_ZoneScale and this object's lossyScale and shifted by m_MapOffset.
 * TrackAgent stores a map token and scene token pair and places the token at once.
 * RefreshAgentPositions repositions every stored pair, and the gizmos draw the segment and its
 * ends.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin
{
	public class MapZone : MonoBehaviour
	{
		[Header("Map fields")]
		[SerializeField] Transform m_MapReference = null;
		[SerializeField] Vector2 m_MapDirection = new Vector2(1, 0);
		[SerializeField] float m_ZoneScale = 0f;
		[SerializeField] Vector2 m_MapOffset = new Vector2(0, 0);
		[Header("Scene fields")]
		[SerializeField] Transform m_SceneMin = null;
		[SerializeField] Transform m_SceneMax = null;
		[SerializeField] Transform m_SceneReference = null;
		/// <summary>
		/// Fallback scene x values, used only while the scene transforms are unassigned.
		/// </summary>
		[SerializeField] float m_SceneMinValue = -2;
		[SerializeField] float m_SceneMaxValue = 2;
		[SerializeField] float m_SceneReferenceValue = 0;

		[Header("Gizmo fields")]
		[SerializeField] Color m_GizmoColorMin = Color.magenta;
		[SerializeField] Color m_GizmoColorLine = Color.magenta;
		[SerializeField] Color m_GizmoColorMax = Color.magenta;

		[SerializeField] Color m_GizmoColorMinNoData = Color.red;
		[SerializeField] Color m_GizmoColorMaxNoData = Color.red;

		[SerializeField] float m_GizmoSphereSize = 0.6f;


		private Vector2 m_Min;
		private Vector2 m_Max;


		Dictionary<Transform, Transform> m_TrackingAgents = new Dictionary<Transform, Transform>();



		public void SetSceneData(Transform sc_min, Transform sc_max, Transform sc_ref)
		{
			m_SceneMin = sc_min;
			m_SceneMax = sc_max;
			m_SceneReference = sc_ref;
		}

		public void TrackAgent(Transform mapToken, Transform sceneToken)
		{
			// Tracking the same map token again replaces its scene token.
			m_TrackingAgents[mapToken] = sceneToken;
			RefreshAgentPosition(mapToken, sceneToken);
		}

		public void UntrackAgent(Transform mapToken)
		{
			m_TrackingAgents.Remove(mapToken);
		}

		protected void RefreshAgentPositions()
		{
			// RefreshAgentPosition itself does not check these references, so this guard covers
			// the batch refresh only.
			if (m_MapReference && m_SceneMin && m_SceneMax && m_SceneReference)
			{
				foreach (var item in m_TrackingAgents)
				{
					RefreshAgentPosition(item.Key, item.Value);
				}
			}
		}
		/// <summary>
		/// Example: reference x 0, min −2, max 2, scale 1, direction (1,0), map reference at
		/// (10,5), lossyScale 1. This gives m_Min (8,5) and m_Max (12,5) before the offset is
		/// added.
		/// </summary>
		void CalculateMinMax()
		{
			if (m_SceneReference && m_SceneMin && m_SceneMax )
			{
				m_SceneMinValue = m_SceneMin.transform.position.x;
				m_SceneMaxValue = m_SceneMax.transform.position.x;
				m_SceneReferenceValue = m_SceneReference.transform.position.x;
			}

			Vector2 dir = m_MapDirection;
			dir.Normalize();
			// Abs places the two ends on either side of the reference whatever the sign of the
			// differences.
			var delta_left = Mathf.Abs(m_SceneReferenceValue - m_SceneMinValue);
			var delta_right = Mathf.Abs(m_SceneMaxValue - m_SceneReferenceValue);

			m_Min = m_MapReference.position;
			m_Min -= dir * m_ZoneScale * delta_left * transform.lossyScale;

			m_Max = m_MapReference.position;
			m_Max += dir * m_ZoneScale * delta_right * transform.lossyScale;

			m_Min += m_MapOffset * transform.lossyScale;
			m_Max += m_MapOffset * transform.lossyScale;
		}

		/// <summary>
		/// Measures the distance from scene min. With the example above, a scene x of 1 gives a
		/// delta of 3 and a map x of 11. With m_ZoneScale left at 0, every token lands on m_Min.
		/// </summary>
		protected void RefreshAgentPosition(Transform mapToken, Transform sceneToken)
		{
			CalculateMinMax();

			Vector2 dir = m_MapDirection;
			dir.Normalize();

			var scene_delta = sceneToken.transform.position.x - m_SceneMinValue;
			// A Vector2 is assigned to the position, so the token's z becomes 0.
			mapToken.transform.position = m_Min + dir * scene_delta * m_ZoneScale * transform.lossyScale;
		}

		void OnDrawGizmos()
		{
			if(m_MapReference )
			{
				CalculateMinMax();
				Gizmos.color = m_GizmoColorLine;
				Gizmos.DrawLine(m_Min, m_Max);
				// Each end sphere switches to its no-data colour when that scene transform is
				// missing.
				Gizmos.color = m_SceneMin ? m_GizmoColorMin : m_GizmoColorMinNoData;
				Gizmos.DrawSphere(m_Min, m_GizmoSphereSize);
				Gizmos.color = m_SceneMax ? m_GizmoColorMax : m_GizmoColorMaxNoData;
				Gizmos.DrawSphere(m_Max, m_GizmoSphereSize);
			}
		}

		public void Update()
		{
		}
	}
}
