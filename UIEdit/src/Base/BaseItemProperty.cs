/*
 * Stores one value per scene state for a named property, keyed by the state's ID string, so a
 * single property can differ between states. SetValue adds a new entry or replaces an existing
 * one.
 */
using System;
using System.Collections.Generic;

namespace UIEdit.Base
{
    public class BaseItemProperty
    {
        public string Name = "";
        public Type PropType;
        public object DefaultValue;

        private Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public void SetValue( SceneState p_State, object p_Val )
        {
            if (m_Values.ContainsKey( p_State.ID ))
            {
                m_Values[p_State.ID] = p_Val;
            }
            else
            {
                m_Values.Add( p_State.ID, p_Val );
            }
            
        }

        /// <summary>
        /// Returns null for any state whose value was never set.
        /// </summary>
        public object GetValue( SceneState p_State )
        {
            object retVal = null;

            if (m_Values.ContainsKey( p_State.ID ))
            {
                retVal = m_Values[p_State.ID];
            }

            return retVal;
        }
    }
}
