/*
 * Draws a person-selection panel in Unity's immediate-mode GUI and records the chosen entry in
 * Constants.currentUser. A column of toggles, backed by bool fields of this partial class, behaves
 * like radio buttons: turning one on sets the user name and clears every other flag, including
 * GamePlayUI.localPath. The "Local" toggle drives GamePlayUI.localPath directly. Reset clears all
 * the toggles and switches to the local path. Menu leaves this panel for the block screen and puts
 * the editor's scroll views, containers, layer and selection references back to their starting
 * values.
 */
using UnityEngine;
using System.IO;

public partial class GameEditor : MonoBehaviour {

		/// <summary>
		/// The signature matches Unity's GUI.WindowFunction. Each call reads every stored flag into
		/// its toggle and writes the toggle's result back, so the selection is rebuilt on every GUI
		/// pass.
		/// </summary>
		void personWindow(int windowID)
		{
		GUI.Label(new Rect(5, 5, 100, 20),"Path Of Levels : ");

			// While a toggle is on, its block runs on every pass, reassigning the name and
			// clearing the other flags. Clicking a toggle that is already on only turns it off,
			// and currentUser keeps the last name.
			if((ks = GUI.Toggle(new Rect(5,30,100,20),ks,"Alan Lead")) && ks)
			{
				Constants.currentUser = "Alanlead" ;
				ds		=	false;
				dorrotec	=	false ;
				res  = false;
				
				obtavan	=	false;
				brirator	=	false;
				lormedor	=	false;
				hr = false;
				pr = false;
				o 		= 	false ;
				GamePlayUI.localPath  = false;
			}
			
			if((ds = GUI.Toggle(new Rect(5,50,100,20),ds,"Bella Lead")) && ds)
			{
				Constants.currentUser = "Bellalead" ;
				ks		= false;
				dorrotec	= false ;
				res  = false;
				
				obtavan	=	false;
				brirator	=	false;
				lormedor	=	false;
				hr = false;
				pr = false;
				o 		= 	false ;
				GamePlayUI.localPath  = false;
			}
			
			if((dorrotec = GUI.Toggle(new Rect(5,70,100,20),dorrotec,"Carla")) && dorrotec)
			{
				Constants.currentUser = "Carla" ;
				ks		= false;
				ds		= false ;
				res  = false;
				
				obtavan	=	false;
				brirator	=	false;
				lormedor	=	false;
				hr = false;
				pr = false;
				o 		= 	false ;
				GamePlayUI.localPath  = false;
				
			}
			// Blocks run top to bottom, so the toggle clicked in this pass wins. For example, with
			// Alan Lead on and Derek clicked, Alan's block clears the others first. Derek's toggle
			// then returns true, sets "Derek" and clears ks.
			if((obtavan = GUI.Toggle(new Rect(5,90,100,20),obtavan,"Derek")) && obtavan)
			{
				Constants.currentUser = "Derek" ;
				ks		= false;
				ds		= false ;
				dorrotec	= false;
				
				res  = false;
				brirator	=	false;
				lormedor	=	false;
				hr = false;
				pr = false;
				o 		= 	false ;
				GamePlayUI.localPath  = false;
			}
			
			if((brirator = GUI.Toggle(new Rect(5,110,100,20),brirator,"Ethan")) && brirator)
			{
				Constants.currentUser = "Ethan" ;
				ks		= false;
				ds		= false ;
				dorrotec	= false;
				
				res  = false;
				obtavan	=	false;
				lormedor	=	false;
				hr = false;
				pr = false;
				o 		= 	false ;
				GamePlayUI.localPath  = false;
				
			}
			if((lormedor = GUI.Toggle(new Rect(5,130,100,20),lormedor,"Fiona")) && lormedor)
			{
				Constants.currentUser = "Fiona" ;
				ks		= false;
				ds		= false ;
				dorrotec	= false;
				
				res  = false;
				obtavan	=	false;
				brirator	=	false;
				hr = false;
				pr = false;
				o 		= 	false ;
				GamePlayUI.localPath  = false;
				
			}
			if((hr = GUI.Toggle(new Rect(5,150,100,20),hr,"Gavin")) && hr)
			{
				Constants.currentUser = "Gavin" ;
				ks		= false;
				ds		= false ;
				dorrotec	= false;
				
				res  = false;
				obtavan	=	false;
				brirator	=	false;
				lormedor = false;
				pr 		= false;
				o 		= 	false ;
				GamePlayUI.localPath  = false;
			}
			
			if((pr = GUI.Toggle(new Rect(5,170,100,20),pr,"Hannah")) && pr)
			{
				Constants.currentUser = "Hannah" ;
				ks		= false;
				ds		= false ;
				dorrotec	= false;
				
				res  = false;
				obtavan	=	false;
				brirator	=	false;
				lormedor = false;
				hr 		= false;
				o 		= 	false ;
				GamePlayUI.localPath  = false;
			}
			
			
			if((o = GUI.Toggle(new Rect(5,190,100,20),o,"Other")) && o)
			{
				Constants.currentUser = "Other" ;
				ks		= false;
				ds		= false ;
				dorrotec	= false;
				
				res  = false;
				obtavan	=	false;
				brirator	=	false;
				lormedor =  false;
				hr 		= 	false;
				pr		=	false;
				GamePlayUI.localPath  = false;
				
			}


			// Resource....
			if((res = GUI.Toggle(new Rect(5,210,100,20),res,"Resource")) && res)
			{
				Constants.currentUser = "Res" ;
				ks		= false;
				ds		= false ;
				dorrotec	= false;
				
				o  		= false;
				obtavan	=	false;
				brirator	=	false;
				lormedor	=	false;
				hr 		= 	false;
				pr		=	false;
				GamePlayUI.localPath  = false;
				
			}
			// Resource.....

			if(GamePlayUI.localPath = (GUI.Toggle(new Rect(5,230,100,20),GamePlayUI.localPath,"Local")))
			{
				Constants.currentUser = "Local" ;
				ks		= false;
				ds		= false ;
				dorrotec	= false;
				
				res  = false;
				obtavan	=	false;
				brirator	=	false;
				lormedor =  false;
				hr 		= 	false;
				pr		=	false;
				o 		= 	false ;
			}
			// Reset does not touch currentUser in this pass. Because it sets localPath to true,
			// the Local toggle draws as on in the next pass and currentUser becomes "Local" then.
			if (GUI.Button(new Rect(150, 285, 80, 20), "Reset" ) ) 
			{

				ks		= false;
				ds		= false ;
				dorrotec	= false;

				res  = false;
				obtavan	=	false;
				brirator	=	false;
				lormedor =	false;
				hr		=	false;
				pr 		= 	false;
				o 		= 	false ;
				GamePlayUI.localPath  = true;
			
			}

			// Menu hides this panel by clearing personScreen and shows the block screen. It
			// returns the scrolls and containers to their starting local positions; candyScroll
			// goes to x = 10 rather than zero. It then restores objectRoot and SelectedObjectText
			// from objectRoot1 and SelectedObjectText1.
			if (GUI.Button(new Rect(250, 285, 80, 20), "Menu" ) ) 
			{

				candyScreen				= false ;
				blockScreen				= true ;
				stickScreen				= false ;
				objectiveScreen			= false ;
				personScreen			= false ;
				Goalpathwindow 			= false ;

				blockScroll.transform.localPosition				= new Vector3((0.0f),(0.0f),(0.0f));
				candyScroll.transform.localPosition				= new Vector3((10.0f),(0.0f),(0.0f));
				BlockContainer.transform.localPosition			= new Vector3((0.0f),(0.0f),(0.0f));
				CandyContainer.transform.localPosition			= new Vector3((0.0f),(0.0f),(0.0f));
				ExtraContainer.transform.localPosition			= new Vector3((0.0f),(0.0f),(0.0f));

				// Candy And Blocks..
				layer					= 0x100  ;
				
				// Person....
				objectRoot 				= objectRoot1;
				
				
				// Object Transform
				SelectedObjectText	= SelectedObjectText1;
				// Object transform
				
				idsTxt.transform.localPosition = new Vector3((0.0f),(0.0f),(0.0f));
			
			}
		
		}
}
