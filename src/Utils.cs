/*
 * Static helpers for scene hierarchies and small numeric tasks. Recursive walks over a
 * GameObject's children collect exPlane components, toggle activation or set layers. A text setter
 * rebuilds an exSpriteFont mesh, and there are time formatting, rounding and random helpers.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Utils
{
	/// <summary>
	/// Depth-first: each child's descendants are added before the child itself, and the root's own
	/// exPlane is never included.
	/// </summary>
	public static List<exPlane> GetAllExPlanesInHierarchy( GameObject _go )
	{
		List<exPlane> result = new List<exPlane>();
		Transform tr = _go.transform;
		
		for( int i = 0; i < tr.GetChildCount(); i++ )
		{
			result.AddRange( GetAllExPlanesInHierarchy( tr.GetChild( i ).gameObject ) );
			exPlane child = tr.GetChild( i ).GetComponent<exPlane>();
			if( child != null )
			{
				result.Add( child );
			}
		}
		
		return result;
	}
	
	public static void AddAllExPlanesToClippin( GameObject _gameObject, exClipping _softClip )
	{
		List<exPlane> planes = GetAllExPlanesInHierarchy( _gameObject );
		foreach( exPlane plane in planes )
		{
			_softClip.AddPlane( plane );
		}
	}
	
// Active All children
	public static void SetActiveAll( GameObject _gameObject, bool _active = true )
	{
		SetActiveAll( _gameObject.transform, _active );
	}
	
// Active All children	
	public static void SetActiveAll( Transform _tr, bool _active = true )
	{
		_tr.gameObject.SetActive( _active );
		
		for( int i = 0, len = _tr.GetChildCount(); i < len; i++ )
			SetActiveAll( _tr.GetChild( i ), _active );
	}

// Active GameObject Recursively	  used to gameObject
	public static void SetActiveRecursively( GameObject _gameObject, bool _active )
	{
		SetActiveRecursivelyCore( _gameObject.transform, _active );
	}
	
// Active GameObject Recursively	  used for transform
	public static void SetActiveRecursively( Transform _tr, bool _active )
	{
		SetActiveRecursivelyCore( _tr, _active );
	}
	
// Active GameObject Recursively used for button
	public static void SetActiveRecursively( SpriteButton _button, bool _active )
	{
		SetActiveRecursivelyCore( _button.transform, _active );
	}

	private static void SetActiveRecursivelyCore( Transform _tr, bool _active, int _calls = 0 )
	{
		// The shown overloads always pass _calls = 0, so activating also activates every ancestor
		// up to the root. Deactivating leaves ancestors untouched and only turns off this subtree.
		if( _calls == 0 && _active )
		{
			// Active All parent object
			Transform parent = _tr.parent;
			while( parent != null )
			{
				parent.gameObject.SetActive( _active );
				parent = parent.parent;
			}
		}
		SetActiveAll( _tr.gameObject, _active );
	}
	
	public static void SetLayerRecursively( GameObject _go, int _layer )
    {
        _go.layer = _layer;
        for ( int i = 0, len = _go.transform.GetChildCount(); i < len; i++ )
        {
            Utils.SetLayerRecursively( _go.transform.GetChild(i).gameObject, _layer );
        }
    }
	
	public static void UpdateText( GameObject _spriteText, string _text )
	{
		UpdateText( _spriteText.GetComponent<exSpriteFont>(), _text );
	}
	
	public static void UpdateText( Transform _spriteText, string _text )
	{
		UpdateText( _spriteText.GetComponent<exSpriteFont>(), _text );
	}
	
	public static void UpdateText( exSpriteFont _spriteText, string _text )
	{
		_spriteText.text =_text;
		// Rebuilds the mesh right after the text changes, so the shown glyphs match the new
		// string.
		_spriteText.ForceUpdateMesh( _spriteText.meshFilter.mesh );
	}
	
	public static string secs2time( float _time )
	{
		// Truncates to whole seconds. For example, 3725.9 gives 1 h, 62 % 60 = 2 min and 5 s, so
		// "01:02:05". Hours are not wrapped, so 360000 s prints "100:00:00".
		int hours   = (int)_time / 3600;
		int minutes = (int)_time / 60 % 60;
		int seconds = (int)_time % 60;
		
		return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
	}
	
	public static bool Luck( float _chance )
	{
        // A chance of 0 or less never succeeds.
        return Random.Range( 0f, 1f ) < _chance;
    }
	
	public static int Round( int _amount, int _number, bool _round = false )
	{
		// Rounds _amount down to a multiple of _number, or to the nearest multiple when _round is
		// set, with ties going down. Round(18, 5, true) has remainder 3, above 5/2 = 2, and
		// returns 20, while Round(17, 5, true) returns 15. A _number of 0 throws
		// DivideByZeroException.
		int reminder = _amount % _number;
		if( !_round || _number / 2 >= reminder )
		{	
			return _amount - reminder;
		}
		return _amount + _number - reminder;
	}
	
	public static Vector3 RandomVector3( Vector3 _a, Vector3 _b )
	{
	 	return new Vector3( Random.Range( _a.x, _b.x ), Random.Range( _a.y, _b.y ), Random.Range( _a.z, _b.z ) );
	}
	
	public static Vector3 RandomVector3( Vector3 _a )
	{
	 	// Each component is drawn between the negative and the positive of the matching _a
	 	// component.
	 	return new Vector3( Random.Range( -_a.x, _a.x ), Random.Range( -_a.y, _a.y ), Random.Range( -_a.z, _a.z ) );
	}
}
