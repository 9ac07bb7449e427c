/*
 * Data for a selection modal: a message, one button entry per choice, and a flag for customized
 * navigation. Each entry carries label text and an arbitrary object to return. Relation names
 * none, next or previous.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum Relation
{
    None,
    Next,
    Prev,
}

public struct SelectionButtonParam
{
    public string Message;
    public object ReturnObject;
}

public struct SelectionModalParam
{
    public string ModalMessage;
    public List<SelectionButtonParam> ButtonParams;
    public bool UseCustomizedNavigation;
}
