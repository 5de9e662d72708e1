/*
 * A function-call parameter whose name, direction and edit type come from a prototype definition;
 * with no prototype it counts as an input with no edit type.
 */
namespace NoScriptAPI
{
	/// <summary>
	/// Almost the same as variables, except it uses a prototype
	/// </summary>
	public class NSFunctionParam:NSVariable
	{
		private NSFunctionParamDef m_Proto;
		public bool IsInputParam()
		{
			return m_Proto == null ? true : m_Proto.IsInputParam();
		}

		public string EditType
		{
			get
			{
				if(m_Proto != null)
					return m_Proto.EditType;
				return "";
			}

		}
		public NSFunctionParam(NSFunctionParamDef p_Def)
		{
			InitFrom(p_Def);
		}


		public void InitFrom(NSFunctionParamDef p_Def)
		{
			Name = p_Def.Name;
			m_Proto =  p_Def;
		}

		public NSFunctionParam()
		{
		}

		public NSFunctionParam Clone()
		{
			// Shallow copy: the clone shares the same prototype object.
			return MemberwiseClone() as NSFunctionParam;
		}
	}
}
