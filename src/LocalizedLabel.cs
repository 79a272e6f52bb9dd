/*
 * Localizes a UILabel on Awake, using the label's current text as the lookup input, together with
 * optional named parameters. UpdateParams edits or appends a parameter and then re-translates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Services;
using System.Linq.Expressions;

[Serializable]
public class LocaParameter
{
	public string key;
	public string defaultValue;

	public LocaParameter(string key, string defaultValue)
	{
		this.key = key;
		this.defaultValue = defaultValue;
	}
}

public class LocalizedLabel : MonoBehaviour
{
    private ILocalization _loca;
    private UILabel _label;

    public List<LocaParameter> Parameters;

    private void Awake()
    {
        _loca = ServiceLocator.Instance.GetService<ILocalization>();
        _label = GetComponent<UILabel>();
		RefreshTranslation();
    }

    public void RefreshTranslation()
    {
		// The setter lambda lets the localization service write the translated text back into the
		// label.
		_loca.GetStringLazyInit<UILabel>(_label, label => label.text, _label.text, convertParamsToDict());
    }

	private Dictionary<string, string> convertParamsToDict()
	{
		 // Stays null when there are no parameters, so no parameter dictionary is passed.
		 Dictionary<string, string> paramDict = null;
        if (Parameters != null && Parameters.Count>0)
        {
            paramDict = new Dictionary<string, string>();

            foreach (var para in Parameters)
            {
                var defaultValue = para.defaultValue;
                // Dictionary.Add throws on a key that appears twice in Parameters.
                paramDict.Add(para.key, defaultValue);
            }
            
        }
		return paramDict;
	}

    public void UpdateParams(string key, string value)
    {
        bool exist = false;
        // Every entry with a matching key is updated. A new entry is appended only when none
        // matched. Parameters must be non-null here.
        foreach(LocaParameter para in Parameters){
            if (para.key == key){
                para.defaultValue = value;
                exist = true;
            }
        }
        if (!exist){
            var locaPara = new LocaParameter(key, value);
            Parameters.Add(locaPara);
        }
        RefreshTranslation();
    }
}
