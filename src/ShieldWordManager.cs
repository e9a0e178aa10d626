/*
 * Loads a banned-word list and a nickname list from Resources, then checks or masks text against
 * the banned words and hands out random nicknames. Init must run before any other call, because it
 * fills both lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LogFramework;

/// <summary>
/// 屏蔽词管理器
/// </summary>
public class ShieldWordManager : MonoSingleton<ShieldWordManager>
{
    /// <summary>
    /// This list is static, so every instance shares it. Init appends to it without clearing it
    /// first.
    /// </summary>
    static List<string> s_filters = new List<string>();
    string[] names;
    private void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(this.gameObject);
    }

    public void Init()
    {
        TextAsset _wordsText = Resources.Load<TextAsset>("Text/Words");
        string _wordData = _wordsText.text;
        // Entries in the word file are separated by the Chinese enumeration comma '、'. Each entry
        // is trimmed, and blank entries are skipped.
        string[] _datas = _wordData.Split('、');
        foreach (var item in _datas)
        {
            string _s = item.Trim();
            if (_s != string.Empty)
            {
                s_filters.Add(_s);
            }
        }

        TextAsset _nicknameText = Resources.Load<TextAsset>("Text/nicknames");
        string _namedata = _nicknameText.text;
        // Split on '\r' and '\n' with empty entries dropped, so "\r\n" line endings and a final
        // newline leave no '\r' on a name and no empty name.
        names = _namedata.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        LogController.Log(this, names.Length);
    }

    public string GetOneName()
    {
       // Range with int arguments excludes the upper bound, so the index falls between 0 and
       // names.Length - 1.
       int index = UnityEngine.Random.Range(0, names.Length);
        return  names[index];
    }
    
    /// <summary>
    /// 是否含有屏蔽字
    /// </summary>
    /// <param name="_value"></param>
    /// <returns></returns>
    public bool ForWordsResult(string _value)
    {
        bool ishave = false;
        // The loop does not stop at the first hit. The result is true if any filter occurs
        // anywhere in the text.
        foreach (var item in s_filters)
        {
            if (_value.Contains(item))
            {
                ishave = true;
            }
        }
        return ishave;

    }


    /// <summary>
    /// Replaces every occurrence of each banned word with an equal number of '*'. Filters are
    /// applied in list order, each to the text the earlier ones have already masked. For example,
    /// with filters "ab" then "abc", the text "abcd" becomes "**cd", and "abc" then no longer
    /// matches.
    /// </summary>
    public string ForResult(string _value)
    {
        int _lenth = 0;
        foreach (var item in s_filters)
        {
            if (_value.Contains(item))
            {
                _lenth = item.Length;
                string _words = string.Empty;
                for (int i = 0; i < _lenth; i++)
                {
                    _words += "*";
                }
                _value = _value.Replace(item, _words);
            }
        }
        return _value;
    }

    /// <summary>
    /// Works like ForResult, but the replacement also catches case variants of a word once its
    /// exact-case form appears.
    /// </summary>
    public string ForResultByRegex(string _value)
    {
        int _lenth = 0;
        foreach (var item in   s_filters)
        {
            if (_value.Contains(item))
            {
                _lenth = item.Length;
                string _words = string.Empty;
                for (int i = 0; i < _lenth; i++)
                {
                    _words += "*";
                }
                // Each filter entry is matched as literal text, ignoring case. The Contains check
                // before it is case-sensitive.
                _value = System.Text.RegularExpressions.Regex.Replace(_value, System.Text.RegularExpressions.Regex.Escape(item), _words,
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
        }
        return _value;
    }
}
