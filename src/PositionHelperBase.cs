/*
 * Base for helpers bound to one board position, fixed at construction. Its properties ask
 * PositionInfo whether that position is a foundation, tableau, stock or talon slot, so subclasses
 * can branch on the area without repeating the checks.
 */
using UnityEngine;

namespace TalsaTo
{
    public abstract class PositionHelperBase:ObjectHavingNotifyEvent
    {
        protected PositionInfo.Position m_position;
        protected PositionHelperBase(PositionInfo.Position position)
        {
            m_position = position;   
        }
        public bool isPositionInFoundations { get { return PositionInfo.isPositionInFoundations(m_position); } }
        public bool isPositionInTableau { get { return PositionInfo.isPositionInTableau(m_position); } }
        public bool isPositionInStock { get { return PositionInfo.isPositionInStock(m_position); } }
        public bool isPositionInTalon { get { return PositionInfo.isPositionInTalon(m_position); } }
    }
}
