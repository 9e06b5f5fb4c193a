/*
 * An empty component whose Start and Update do nothing.
 */
using UnityEngine;using System;using System.Collections;using System.Collections.Generic;using System.IO; public class sub : MonoBehaviour {
	void Start () {
	}
	
	void Update () {
		
	}
}
