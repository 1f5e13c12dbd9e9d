/*
 * Fills objects from XML by reflection. parse finds the root element, and process inspects each
 * public field marked with XMLBind. The attribute's dotted source path, or the field name when
 * source is empty, is resolved under the current node. The bind type then decides how matched
 * nodes are converted: scalars and enums directly, other types by recursing into a new instance,
 * lists node by node, and datalists from child names and texts. An unmatched mandatory field only
 * logs a warning.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Collections;

public enum XMLBindType
{
	#pragma warning disable
	unknown,
	single,
	list,
	datalist,

	#pragma warning restore
}

[AttributeUsage (AttributeTargets.Field, AllowMultiple = false)]
public class XMLBind : Attribute
{
	string[] _xml_chain;
	
	XMLBindType _bind_type;
	bool _mandatory;
	
	public readonly bool use_source_name;
	
	public XMLBind( string source = "", XMLBindType bind_type = XMLBindType.single, bool mandatory = false)
	{
		// "params.item" becomes ["params","item"]. An empty source splits into one empty entry,
		// which process replaces with the field name.
		_xml_chain = source.Split('.');
		_bind_type = bind_type;
		_mandatory = mandatory;
		use_source_name = source == string.Empty;
	}
	
	public string[] xml_chain { get { return _xml_chain; }}
	public XMLBindType bind_type { get { return _bind_type; }}
	public bool mandatory { get { return _mandatory; }}
}

public static class XML
{
	static XML()
	{
		_last_doc = string.Empty;
		
		// Keys are uppercase because as_bool uppercases the trimmed text before lookup, making
		// matching case-insensitive.
		_bool_words_dict = new Dictionary<string,bool>();
		_bool_words_dict.Add("YES",true);
		_bool_words_dict.Add("TRUE",true);
		_bool_words_dict.Add("OF COURSE",true);
		
		_bool_words_dict.Add("NO",false);
		_bool_words_dict.Add("FALSE",false);
		_bool_words_dict.Add("NO WAY",false);
	}
	
	static string _last_doc;
	static Dictionary<string,bool> _bool_words_dict;
	public static void parse(string definition_file, object obj)
	{
		var doc = ResourceManager.get_xml_resource(definition_file);
		parse(doc,obj);
	}
	
	public static void parse (XmlDocument source, object obj)
	{
		
		var root = source.FirstChild;

		// skip comments and declarations
		while (root is XmlComment || root is XmlDeclaration)
			root = root.NextSibling;
		process(root, obj);
	}
	
	
	public static void process(XmlNode root, object obj)
	{
		var type = obj.GetType();
		// Only public fields are bound; properties are ignored.
		FieldInfo[] fields = type.GetFields();
		
		foreach(var field in fields)
		{
			XMLBind bind = System.Attribute.GetCustomAttribute(field, typeof(XMLBind)) as XMLBind;
			if (bind!=null)
			{
				string[] chain = bind.xml_chain;
				if (bind.use_source_name)
					chain = new string[] {field.Name};
				
				XmlNode[] nodes = root.find_nodes_by_path(chain);
				
				// A missing path leaves the field at its initializer value.
				if (nodes != null && nodes.Length>0)
				{
					if (bind.bind_type == XMLBindType.single)
				    	process_single_field(obj, field, nodes[0]);
					else if (bind.bind_type == XMLBindType.list)
						process_list(obj, field, nodes);
					else if (bind.bind_type == XMLBindType.datalist)
						process_datalist(obj,field,nodes[0]);
				}
				else
				if (bind.mandatory)
					Debug.LogWarning("Error! Mandatory field "+field.Name+" not defined in XML while parsing class '"+root.Name+"'");
			}
		}
	}
	
	static XmlNode[] find_nodes_by_path(this XmlNode node, params string[] tag_path)
	{
		// Each step takes the first child element with that tag, and the last step then collects
		// every same-named child of its parent. For ["items","item"], only the first items element
		// is searched, but all its item children are returned. The result is null when any step is
		// missing.
		string tag = tag_path[0];
		XmlElement current = node[tag];
		if (current == null) 
			return null;
		
		XmlNode parent = node;
		string chain = tag;
		for(int i = 1;i<tag_path.Length;i++)
		{
			chain += "."+tag_path[i];
			parent = current;
			current = current[tag_path[i]];
			if (current == null) 
				return null;
		}
		
		XmlNode[] nodes = parent.find_children(tag_path[tag_path.Length-1]);
		
		return nodes;
	}
	
	// Return direct children nodes of type 'id'
	static XmlNode[] find_children(this XmlNode node, string id)
	{
		List<XmlNode> rval = new List<XmlNode>();
		var children = node.ChildNodes;
		
		for(int i = 0; i<children.Count; i++)
		{
			var cur_child = children[i];
			if (cur_child.Name == id)
				rval.Add(cur_child);
		}
		
		return rval.ToArray(); // returns 0 elements list when no children found
	}
	
	static void process_single_field(object obj, FieldInfo field, XmlNode the_node)
	{
		Type t = field.FieldType;
		// Any type not matched below as string, int, float, bool, int? or enum is built with its
		// parameterless constructor and filled recursively from this node.
		if (field.FieldType == typeof(string))
		{
			field.SetValue(obj, the_node.as_string());
			return;
		}
		if (field.FieldType == typeof(int))
		{
			field.SetValue(obj, the_node.as_int());
			return;
		}
		if (field.FieldType == typeof(float))
		{
			field.SetValue(obj, the_node.as_float());
			return;
		}
		
		if (field.FieldType == typeof(bool))
		{
			field.SetValue(obj, the_node.as_bool());
			return;
		}
		
		// as_int never yields null, so an int? field gets 0 for text that does not parse.
		if (field.FieldType == typeof(int?)) // Nullable<int>
		{
			field.SetValue(obj, the_node.as_int());
			return;
		}
		
		if (field.FieldType.IsEnum)
		{
			var enum_value = the_node.as_enum(field.FieldType);
			// A bad enum name leaves the field at its previous value; as_enum logs the error.
			if (enum_value != null)
				field.SetValue(obj, enum_value);
			return; // silently ignore if no such enum
		}
		
		object nested_obj = Activator.CreateInstance(t);
		XML.process(the_node, nested_obj);
		field.SetValue(obj, nested_obj);
	}
	
	static void process_list(object obj, FieldInfo list_field, XmlNode[] node_list)
	{
		if (list_field.FieldType == typeof(List<string>))
		{
			List<string> list = new List<string>();
		
			foreach(var node in node_list)
			{
				string v = node.as_string();
				if (v!=null)
					list.Add(v);
			}
			
			list_field.SetValue(obj,list);
			return;
		}
		
		if (list_field.FieldType == typeof(List<int>))
		{
			List<int> list = new List<int>();
			foreach(var node in node_list)
			{
				int v = node.as_int();
				list.Add(v);
			}
			list_field.SetValue(obj,list);
			return;
		}
		
		// For any other list type, the element type comes from the field's first generic argument,
		// and each node becomes a new instance filled by process. The field must accept a List of
		// that type.
		var list_obj_type = list_field.FieldType.GetGenericArguments()[0];
		var generic = typeof(List<>);
		var specialized_type = generic.MakeGenericType(new Type[] {list_obj_type});
		var constructor = specialized_type.GetConstructor(new Type[] {});
		IList list_obj = constructor.Invoke(new object[]{}) as IList;
		
		foreach (var node in node_list)
		{
			object item = Activator.CreateInstance(list_obj_type);
			XML.process(node, item);
			list_obj.Add(item);
		}
		
		list_field.SetValue(obj, list_obj);
	}
	
	static void process_datalist(object obj, FieldInfo datalist_field, XmlNode source_node)
	{
		if (datalist_field.FieldType != typeof(Datalist))
			throw new NotImplementedException("Datalist binding only supports objects of type Datalist for now ");
		var rval = new Datalist();
		foreach (XmlNode node in source_node.ChildNodes)
		{
			// Each child's name becomes a key holding its trimmed text, and repeated names keep
			// the last value.
			rval[node.Name] = node.InnerText.Trim();
		}
		datalist_field.SetValue(obj, rval);
	}
	

	static string as_string(this XmlNode node)
	{
		return node.InnerText.Trim();
	}
	
	static bool as_bool(this XmlNode node)
	{
		string upper_text = node.InnerText.Trim().ToUpper();
		
		// YES, TRUE, OF COURSE, NO, FALSE and NO WAY are accepted in any case. Anything else logs
		// and returns false.
		if (!_bool_words_dict.ContainsKey(upper_text))
		{
			Debug.Log("Warning! Conversion of "+node.InnerText+" to bool in node "
				+node.Name+ "failed" );
			return false;
		}
		
		return _bool_words_dict[upper_text];
	}
	
	static object as_enum(this XmlNode node, Type enum_type)
	{
		string val = node.InnerText.Trim();
		object rval = null;
		// Enum.Parse here is case-sensitive and also accepts numeric text.
		try {
		rval = Enum.Parse(enum_type, val);
		}
		catch (ArgumentException)
		{
			Debug.LogError("could not find member "+val+" in enum of type "+enum_type.Name+" in document " + node.OwnerDocument.Name);
			return null;
		}
		
		return rval;
	}
	
	static float as_float(this XmlNode node)
	{
		float rval = 0f;
		string strVal = node.InnerText.Trim();
		// Plus signs are dropped, so "+1.5" parses as 1.5. AllowThousands makes "1,500.5" read as
		// 1500.5.
		strVal = strVal.Replace("+",string.Empty);
		
		// Failed parses return 0 with no warning. The data writes a dot for decimals whatever
		// the device's locale.
		float.TryParse( strVal, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out rval );
		
		return rval;
	}
	
	static int as_int(this XmlNode node)
	{
		int rval = 0;
		string strVal = node.InnerText.Trim();
		strVal = strVal.Replace("+",string.Empty);
		
		// Uses the current culture with the default integer style, so "+5" gives 5 and text such
		// as "5.0" or "abc" gives 0.
		int.TryParse( strVal, out rval );
		
		return rval;
	}
}
