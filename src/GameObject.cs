using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using FarseerPhysics;
using FarseerPhysics.Dynamics;

/* * * * * * * * * * * * * * * * * * * * * *
 * This object serves as the base class for all of the more complicated
 * objects in the game (ie, everything except the tiles, basically.
 * * * * * * * * * * * * * * * * * * * * * *
 * In general, it's a basic 2D object that
 * can be loaded and drawn with ease.  This
 * object also serves as the base for the
 * custom engine used.
 * * * * * * * * * * * * * * * * * * * * * */
namespace WithFarseer{
	public class GameObject{
		//Static World; we only ever have one, so we can make it a static object.
		[XmlIgnore]
		public static World world;

		/* * * * * * * * * * * * * * * *
		 * Description:
		 * position: Position of the object (center).
		 * velocity: Velocity of the object.
		 */
		[XmlIgnore]
		protected Vector2 velocity;
		/// <summary>
		/// Must be assigned before Position or Update is used, since both read it without a null
		/// check.
		/// </summary>
		[XmlIgnore]
		private Body body;
		[XmlIgnore]
		private Fixture fixture;
		[XmlIgnore]
		protected string AssetName;
		[XmlIgnore]
		protected bool destroyed = false;

		//Original width, height and position.
		public float oWidth, oHeight;
		public Vector2 oPosition;

		/* * * * * * * * * * * * * * * *
		 * Accessors
		 */
		[XmlIgnore]
		public Vector2 Velocity{
			get{
				return velocity;
			}
			set{
				velocity = value;
			}
		}
		/// <summary>
		/// Stored in the body in simulation units and converted on every read and write, so
		/// display-unit callers never see simulation units.
		/// </summary>
		public Vector2 Position{
			get{
				return new Vector2(ConvertUnits.ToDisplayUnits(body.Position.X), ConvertUnits.ToDisplayUnits(body.Position.Y));
			}
			set{
				body.Position = new Vector2(ConvertUnits.ToSimUnits(value.X), ConvertUnits.ToSimUnits(value.Y));
			}
		}
		/* * * * * * * * * * * * * * * *
		 * Properties
		 */
		[XmlIgnore]
		public Body objBody{
			get{
				return body;
			}
			set{
				body = value;
			}
		}
		[XmlIgnore]
		public Fixture objFixture{
			get{
				return fixture;
			}
			set{
				fixture = value;
			}
		}
		/* * * * * * * * * * * * * * * *
		 * CONSTRUCTOR
		 */
		public GameObject(){
			
		}

		/* * * * * * * * * * * * * * * *
		 * LoadContent()
		 * Parameters: ContentManager content - loads the content.
		 * 	string theAssetName - The name of the asset to load.
		 */
		 public void LoadContent(ContentManager content, string theAssetName){
		}

		/* * * * * * * * * * * * * * * *
		 * Update(GameTime gameTime)
		 * Parameters:
		 * 	gameTime: Instance of Microsoft.XNA.Framework.GameTime, supplied by the game.cs
		 */
		public virtual void Update(GameTime gameTime){
			// Static bodies are left alone. For the rest, the stored velocity overwrites the
			// body's own on every update, so any change the simulation made lasts only until the
			// next call.
			if(!body.IsStatic){
				body.LinearVelocity = velocity;
			}
		}
		/* * * * * * * * * * * * * * *
		 * Draw(GameCanvas canvas, GameTime gameTime)
		 * Paramters:
		 * 	canvas: Canvas representation. Contains batch for drawing, the world view and the world projection
		 * 	gameTime: Instance of Microsoft.XNA.Framework.GameTime
		 */
		public virtual void Draw(GameCanvas canvas, GameTime gameTime){
			
		}
		/* * * * * * * * * * * * * * * *
		 * ParseName(string filename)
		 * Purpose: Removes the file extention (.anything) from filenames
		 * Parameters:
		 * 	string filename: The filename to remove the extension from
		 * Returns: A string containing the filename without the extension
		 */
		protected static string ParseName(string filename) {
			// Cuts at the first dot, not the last: "map.v2.xml" gives "map". A null filename
			// throws here.
			int extensionStart = filename.IndexOf('.');
			// No dot means no extension, so the name comes back unchanged.
			if(extensionStart < 0){
				return filename;
			}
			string name = filename.Substring(0, extensionStart);
			return name;
		}
	}
}
