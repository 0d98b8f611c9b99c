/*
 * Nested template data: a Template groups TemplateObjects, each holding named objects whose states
 * pair an animation with a sound name.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class Template
{
	public string name;
	public List<TemplateObject> objectsGroup = new List<TemplateObject>();
}

[Serializable]
public class TemplateObject
{
	public string name;
	public List<ObjectWithStates> objects = new List<ObjectWithStates>();
}

[Serializable]
public class ObjectWithStates
{
	public string name;
	public StateResources[] states;
}

[Serializable]
public class StateResources
{
	public string name;
	public AnimationObject animation = new AnimationObject();
	public string sound;
}
