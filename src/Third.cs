/*
 * Selects the active platform. init creates a PlatformDefault, marks it active and passes the
 * caller's callback to its init, so the startup chain continues from there. platform stays null
 * until init runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Third : Singleton<Third>
{

    Dictionary<string, BasePlatform> _platfroms = new Dictionary<string, BasePlatform>();

    private BasePlatform _cur_platform;
    public BasePlatform platform
    {
        get { return _cur_platform; }
    }

    public void init(Action action)
    {
        Debug.Log("###### Third init");
        _cur_platform = new PlatformDefault();
       
        if (_cur_platform != null)
        {
            _cur_platform.active = true;
            _cur_platform.init(action);
            Debug.Log("###### curent active platform:" + _cur_platform.name + _cur_platform.active);
        }
    }
  
}
