/*
 * Holds one store product's title, local price, description and identifier as settable strings,
 * with no behaviour.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class Product{
	public Product ()
	{
	}
	
	public string Title{
		get;
		set;
	}
	
	public string PriceLocal{
		get;
		set;
	}
	
	public string Description{
		get;
		set;
	}
	
	public string Identifier{
		get;
		set;
	}
}
