/*
 * Classifies one agent object each frame against the inherited rectangle and a band of width
 * offset around it: In inside, Frontier in the band, Out beyond. m_In changes only on In or Out,
 * so an agent in the band keeps its previous answer. The gizmo shows the rectangle and the band's
 * outer edge.
 */
using UnityEngine;

namespace Ixralin
{
	[System.Serializable]
	public class BoxAreaChecker : Area 
	{
        [SerializeField]
        GameObject m_Agent;

        [BeginReadOnlyGroup]
        [SerializeField]
        bool m_In=false; //can be In/Out
        [SerializeField]
        Stripe m_Stripe = Stripe.Out;

        public float offset = 0.1f;
        [System.Serializable]
        enum Stripe { Out, Frontier, In }

        /// <summary>
        /// A null agent just clears the field; a new agent starts from out and is classified at
        /// once.
        /// </summary>
        public void SetAgent(GameObject go)
        {
            m_Agent = go;
            if (m_Agent == null) return;

            m_In = false;
            UpdateStripe();
        }
        public bool In { get { return m_In; } }
        public bool Out { get { return !m_In; } }

        // Use this for initialization
        void Start () 
		{
            if (m_Agent)
            {
                m_In = false; //Need a initial state
                UpdateStripe();
            }
        }

        protected override void Update()
        {
            base.Update();
            ComponentUpdate();
        }

        protected void ComponentUpdate()
        {
            if (m_Agent == null) return;

            UpdateStripe();
        }

        /// <summary>
        /// Expects m_Agent to be set. Example: with the rect spanning x 0 to 1 and offset 0.1, an
        /// agent at x 1.05 is Frontier and m_In stays unchanged; at 1.2 it is Out and m_In becomes
        /// false.
        /// </summary>
        public void UpdateStripe()
        {
            if (WithinBounds(m_Agent.transform)) //Inside
            {
                m_Stripe = Stripe.In;
                m_In = true;
            }
            else if(WithinBounds(m_Agent.transform,offset,offset)) //Close to border
            {
                m_Stripe = Stripe.Frontier;
            }
            else //Outside
            {
                m_Stripe = Stripe.Out;
                m_In = false;
            }
        }

        /// <summary>
        /// The band outline extends offset beyond every edge of the drawn rectangle.
        /// </summary>
        public override void OnDrawGizmosSelected()
        {
            base.OnDrawGizmosSelected();

            Gizmos.color = DebugColor;
            var position = new Rect(area);
            if (typePosition == TypePosition.Local)
            {
                position.xMin += gameObject.transform.position.x;
                position.xMax += gameObject.transform.position.x;
                position.yMin += gameObject.transform.position.y;
                position.yMax += gameObject.transform.position.y;
            }
            var p1 = new Vector3(position.xMin-offset, position.yMax+offset, 1);
            var p2 = new Vector3(position.xMax+offset, position.yMax+offset, 1);
            var p3 = new Vector3(position.xMin-offset, position.yMin-offset, 1);
            var p4 = new Vector3(position.xMax+offset, position.yMin-offset, 1);

            Gizmos.DrawLine(p1, p2);
            Gizmos.DrawLine(p2, p4);
            Gizmos.DrawLine(p4, p3);
            Gizmos.DrawLine(p3, p1);
        }
    }

}
