/*
 * Links an output flow of one function call to a flow of the next call, and reads and writes that
 * link as XML attributes that refer to calls by ID. NSScript stores connections keyed by ID. The
 * runtime context follows the inbound call and flow to pick the next call ID and the flow to
 * activate on it.
 */
using System;
using System.Xml;

namespace NoScriptAPI
{
	/// <summary>
	/// Connection between two calls
	/// </summary>
	public class NSFunctionCallConnection
	{
		/// <summary>
		/// A fresh GUID per instance, used as the key in NSScript; AddConnection rejects a second
		/// connection with the same ID.
		/// </summary>
		public string ID = Guid.NewGuid().ToString();

		//inboudn
		public NSFunctionCall InboundCall = null;
		public string InboundFlowName = "";

		public NSFunctionCall OutboundCall = null;
		public string OutboundFlowName = "";

		public NSFunctionCallConnection()
		{
		}


		public NSFunctionCallConnection(
					NSFunctionCall p_Call1,
					string p_FlowName1,
					NSFunctionCall p_Call2,
					string p_FlowName2)
		{
			InboundCall = p_Call1;
			InboundFlowName = p_FlowName1;
			OutboundCall = p_Call2;
			OutboundFlowName = p_FlowName2;
		}

		/// <summary>
		/// Succeeds only when both call IDs resolve against calls already loaded into p_Owner, so
		/// functions must be read first; flow names are read only after that.
		/// </summary>
		internal bool FromXmlNode(XmlElement p_Node, NSScript p_Owner)
		{
			bool bRes = true;

			string sUID=""; 
			NSAPIHelper.AttribToVal(ref sUID, p_Node, "call_id");
			if (sUID == null)
			{
				bRes = false;
			}
			else
			{
				InboundCall = p_Owner.GetCallFromID(sUID);
				bRes = (InboundCall != null);
			}

			if (bRes)
			{
				sUID = "";
				NSAPIHelper.AttribToVal(ref sUID, p_Node, "connected_call_id");
				bRes = (sUID != "");
				if (bRes)
				{
					OutboundCall = p_Owner.GetCallFromID(sUID);
					bRes = (OutboundCall != null);
				}
			}

			if (bRes)
			{
				//Support default output ? for old script versions
				NSAPIHelper.AttribToVal(ref InboundFlowName, p_Node, "codeflow_name");
				NSAPIHelper.AttribToVal(ref OutboundFlowName, p_Node, "connected_codeflow_name");
			}

			return bRes;
		}


		internal bool ToXmlNode(XmlElement p_Node)
		{
			// Both ends are required; an empty flow name is left out of the XML.
			bool bRes = InboundCall != null && OutboundCall != null;
			if (bRes)
			{
				NSAPIHelper.ValToAttrib(InboundCall.ID, p_Node, "call_id");
				if(InboundFlowName!="")
					NSAPIHelper.ValToAttrib(InboundFlowName, p_Node, "codeflow_name");

				NSAPIHelper.ValToAttrib(OutboundCall.ID, p_Node, "connected_call_id");
				if (OutboundFlowName != "")
					NSAPIHelper.ValToAttrib(OutboundFlowName, p_Node, "connected_codeflow_name");
			}

			return bRes;
		}
	}
}
