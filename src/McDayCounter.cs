/*
 * Shows a day count on two images, Day_0 for tens and Day_1 for ones, indexing the sliced day_num
 * sprites by digit. Sprite 10 fills both images for a day of zero or less.
 */
using UnityEngine;

public class McDayCounter : MonoBehaviour {
    public void Initialize( int day )
    {   
        var dayNumber = Resources.LoadAll<Sprite>( "Images/map/day_num" );
        
        var image = new UnityEngine.UI.Image[2];
        for( int i = 0; i < image.Length; i++ ) 
        {
            image[i] = transform.FindChild( "Day_" + i ).GetComponent<UnityEngine.UI.Image>();
        }

        if( day > 0 )
        {
            int num = day / 10;
            // A single-digit day hides the tens image and shifts the counter 80 units left. For
            // example, day 7 shows sprite 7 alone, while day 23 shows 2 then 3.
            if( day < 10 )
            {
                image[0].gameObject.SetActive( false );
                transform.Translate( new Vector3( -80.0f, 0.0f, 0.0f ) );
            }
            else
            {            
                image[0].sprite = dayNumber[num];
            }
            
            num = day % 10;
            image[1].sprite = dayNumber[num];
        }
        else
        {
            for( int i = 0; i < image.Length; i++ )
            {
                image[i].sprite = dayNumber[10];
            }
        }
    }
}
