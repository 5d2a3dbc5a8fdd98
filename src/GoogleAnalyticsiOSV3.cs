/*
 * Declares an empty class that holds no state and no behavior.
 */
using UnityEngine;




public class GoogleAnalyticsiOSV3 {

}
