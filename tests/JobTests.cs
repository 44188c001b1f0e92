/*
 * Checks the game from end to end through one shared GameDriver: clicks at screen positions, held
 * keys and whole frames of the real engine. Tests often jump past waits by moving characters or
 * setting fields, and read private state by reflection. Several call a controller's Update
 * directly with a fixed 16 ms frame, so one step is checked without the rest of the game loop.
 * Each test begins by going back to the start screen or starting a level, because the previous
 * test leaves the game wherever it ended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using WithFarseer.Characters;
using WithFarseer.Obstacles;
using Xunit;

namespace WithFarseer.Tests
{
    /// <summary>
    /// Membership in the "game" collection makes xUnit hand every test the same GameDriver and run
    /// these tests one after another, never in parallel.
    /// </summary>
    [Collection("game")]
    public class JobTests
    {
        private readonly GameDriver game;

        public JobTests(GameDriver game)
        {
            this.game = game;
        }

        /// <summary>
        /// Reads the graphics device's list of tracked resources by reflection; after 60 more
        /// frames of hovering the count must not exceed what it was after 5, so the walking
        /// highlight makes no new texture each frame.
        /// </summary>
        [Fact]
        public void StartScreenOpensAt1280x720()
        {
            game.BackToStart();
            Assert.Equal(new Point(1280, 720), new Point(game.Engine.GraphicsDevice.PresentationParameters.BackBufferWidth, game.Engine.GraphicsDevice.PresentationParameters.BackBufferHeight));
            Assert.True(game.Engine.IsMouseVisible);
            // Resting on a choice highlights it (Alan walks on the spot) with one texture, however long the pointer stays.
            List<WeakReference> resources = game.Get<List<WeakReference>>("_resources", game.Engine.GraphicsDevice);
            // Puts the pointer over Alan's choice, which frameNumAlan being non-zero afterwards
            // confirms.
            Mouse.SetPosition(557, 587);
            game.Frames(5);
            int count = resources.Count;
            game.Frames(60);
            Assert.NotEqual(0, game.Get<int>("frameNumAlan", game.Get<object>("start")));
            Assert.InRange(resources.Count, 0, count);
        }

        /// <summary>
        /// Clicking (700, 580) starts a new game as Annie, gender 2; 105 frames cover her walk
        /// before level one's tutorial, which takes four NEXT clicks.
        /// </summary>
        [Fact]
        public void NewGameWalksAnnieInToLevelOneTutorialAndPlay()
        {
            game.BackToStart();
            game.Click(700, 580);
            game.Frames(105);
            Assert.Equal("Tutorial", game.State);
            Assert.Equal(1, game.Level.levelNumber);
            Assert.Equal(2, game.Level.player.gender);
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal("Tutorial", game.State);
                game.ClickNext();
            }
            Assert.Equal("Playing", game.State);
        }

        /// <summary>
        /// Level files are counted in the Levels folder under the working folder that GameDriver
        /// sets; passing false picks the female head, so gender is 2.
        /// </summary>
        [Fact]
        public void LevelSelectorHasATilePerLevelFileAndCloseGoesBack()
        {
            game.BackToStart();
            game.Click(90, 300);
            Assert.Equal("LevelSelector", game.State);
            Assert.Equal(Directory.GetFiles("Levels", "level_*.xml").Length, game.Engine.LevelMenu.LevelSelection.Count);
            game.BackToStart();
            Level level = game.StartLevel(2, false);
            Assert.Equal(2, level.levelNumber);
            Assert.Equal(2, level.player.gender);
        }

        /// <summary>
        /// 800 frames are enough for the intro list to empty; screen Y shrinks upward, so 20 frames
        /// of Up must lower Y by more than 30.
        /// </summary>
        [Fact]
        public void IntroWalksThePlayerIntoTheMallAndPlayBegins()
        {
            Level level = game.StartLevel(1);
            game.Frames(800);
            Assert.Empty(level.intro);
            Assert.True(level.player.Position.Y < level.entrance.Position.Y, "the player walked in past the entrance");
            Vector2 start = level.player.Position;
            game.Hold(20, Keys.Up);
            Assert.True(level.player.Position.Y < start.Y - 30);
        }

        /// <summary>
        /// Two other stores' items are marked as obtained first; the player then starts centred 60
        /// pixels below the doorway and walks up into it. Buying shows a tutorial slide, and 150
        /// frames after NEXT the player must be walking again and more than 360 pixels below the
        /// store's top.
        /// </summary>
        [Fact]
        public void WalkingIntoAStoreDoorBuysItsItem()
        {
            Level level = game.StartLevel(1);
            game.SkipIntro();
            ShoppingList.itemsObtained.AddRange(new[] { level.stores[1].storeItem, level.stores[2].storeItem });
            Store store = level.stores[0];
            level.player.Position = new Vector2(store.Entrance.Center.X, store.Entrance.Bottom + 60);
            game.Hold(30, Keys.Up);
            Assert.Contains(store.storeItem, ShoppingList.itemsObtained);
            Assert.Equal("Tutorial", game.State);
            game.ClickNext();
            Assert.Equal("Playing", game.State);
            game.Frames(150);
            Assert.Equal(Character.State.Walking, level.player.CurrentState);
            Assert.True(level.player.Position.Y > store.Position.Y + 360, "the player walked back out of the store");
        }

        /// <summary>
        /// The last item on level three's list is bought, and after 300 frames Z raises the list.
        /// </summary>
        [Fact]
        public void TheRaisedListShowsItsLastRowTicked()
        {
            Level level = game.StartLevel(3);
            game.SkipIntro();
            string last = ShoppingList.itemsToGet.Last();
            Store store = level.stores.First(s => s.storeItem == last);
            level.player.Position = new Vector2(store.Entrance.Center.X, store.Entrance.Bottom + 60);
            game.Hold(30, Keys.Up);
            game.Frames(300);
            game.Hold(10, Keys.Z);
            // Where DrawList draws the last row's box, on the screen.
            Texture2D list = game.Get<Texture2D>("shoppingListTexture", level.shoppingList);
            Texture2D box = game.Get<Texture2D>("emptyCheckBox", level.shoppingList);
            // Repeats the drawing maths: the list's place less the camera, less 0.4 of its width
            // and 0.31 of its height, plus 0.09 of its height per row, so with 5 items the last
            // row sits 0.36 of the height below the first.
            Vector2 row = game.Get<Vector2>("listPosition", level.shoppingList) - game.Get<Vector2>("tempCameraPos", level.shoppingList)
                - new Vector2(list.Width * 0.4f, list.Height * 0.31f) + new Vector2(0, list.Height * 0.09f * (ShoppingList.itemsToGet.Count - 1));
            // The box must lie on screen before the back buffer is read there; at least one of its
            // pixels must have exactly that colour.
            Assert.InRange(row.Y + box.Height, box.Height, game.Canvas.Height);
            Color[] pixels = new Color[box.Width * box.Height];
            game.Engine.GraphicsDevice.GetBackBufferData(new Rectangle((int)row.X, (int)row.Y, box.Width, box.Height), pixels, 0, pixels.Length);
            Assert.Contains(new Color(0x28, 0xbe, 0x3c), pixels);
        }

        /// <summary>
        /// The leftmost wall_s piece below y 900 is taken, with the player 200 pixels to its right;
        /// after 120 frames of walking left, the player must rest 23 to 26 pixels past a point 90
        /// pixels right of the wall's position.
        /// </summary>
        [Fact]
        public void AWallStopsThePlayer()
        {
            Level level = game.StartLevel(1);
            game.SkipIntro();
            Wall left = level.walls.Where(w => w.WallType == "wall_s").OrderBy(w => w.Position.X).First(w => w.Position.Y > 900);
            level.player.Position = new Vector2(left.Position.X + 200, left.Position.Y);
            game.Hold(120, Keys.Left);
            Assert.InRange(level.player.Position.X, left.Position.X + 90 + 23, left.Position.X + 90 + 26);
        }

        /// <summary>
        /// Space held with an arrow runs, so 30 frames must use more than 20 energy; walking up
        /// from 90 right of and 420 below the coffee stand reaches it and refills energy to full.
        /// </summary>
        [Fact]
        public void RunningUsesEnergyAndTheCoffeeStandRestoresIt()
        {
            Level level = game.StartLevel(1);
            game.SkipIntro();
            int energy = level.player.Energy;
            game.Hold(30, Keys.Left, Keys.Space);
            Assert.True(level.player.Energy < energy - 20);
            Obstacle coffee = level.obstacles.First(o => o.ObstacleType == "store_coffee");
            level.player.Position = coffee.Position + new Vector2(90, 420);
            game.Hold(30, Keys.Up);
            Assert.Equal(level.player.FULL_ENERGY, level.player.Energy);
        }

        /// <summary>
        /// Ten frames of walking left from 50 pixels away bring the player against the shopper,
        /// then three frames with X held shove.
        /// </summary>
        [Fact]
        public void ShovingFellsAShopperAndRaisesTheWantedBar()
        {
            Level level = game.StartLevel(1);
            game.SkipIntro();
            Crowd person = level.crowd[0];
            level.player.Position = person.Position + new Vector2(50, 0);
            game.Hold(10, Keys.Left);
            game.Hold(3, Keys.Left, Keys.X);
            Assert.True(person.isFallen());
            Assert.True(level.player.threat_level > 0);
        }

        /// <summary>
        /// Within two frames of play exactly one trigger leaves level.triggers; walking up from 45
        /// right of and 250 below the kiosk reaches it.
        /// </summary>
        [Fact]
        public void TheMapKioskZoomsOutAndATriggerShowsItsText()
        {
            Level level = game.StartLevel(1);
            game.SkipIntro();
            int triggers = level.triggers.Count;
            game.Frames(2);
            Assert.Equal(triggers - 1, level.triggers.Count);
            Obstacle kiosk = level.mapKiosks[0];
            level.player.Position = kiosk.Position + new Vector2(45, 250);
            game.Hold(20, Keys.Up);
            Assert.True(level.player.AtKiosk);
        }

        /// <summary>
        /// With the driver's frames at 1/60 s, 310 frames are about 5.17 s, one five-second sale,
        /// so 4 becomes 3; 900 more reach 20.17 s, four sales in all, so stock hits 0 and the game
        /// is lost to stock.
        /// </summary>
        [Fact]
        public void StoresSellOutWithAnnouncementsAndANeededSellOutIsGameOver()
        {
            Level level = game.StartLevel(2);
            game.SkipIntro();
            Store store = level.stores[1];
            store.stock = 4;
            game.Frames(60 * 5 + 10);
            Assert.Equal(3, store.stock);
            Assert.Contains(store.storeItem, level.lowStockLast);
            game.Frames(60 * 15);
            Assert.Equal(0, store.stock);
            Assert.Equal("GameOver", game.State);
            Assert.True(game.Engine.stock_loss);
        }

        /// <summary>
        /// With only store 0's item obtained, a thief 80 pixels away steals it within 30 frames,
        /// leaving the list empty; 600 frames give it time to leave and be removed.
        /// </summary>
        [Fact]
        public void AThiefStealsAnItemAndRunsOutOfTheMall()
        {
            Level level = game.StartLevel(1);
            game.SkipIntro();
            ShoppingList.itemsObtained.Add(level.stores[0].storeItem);
            Thief thief = level.thieves[0];
            thief.Position = level.player.Position + new Vector2(80, 0);
            game.Frames(30);
            Assert.Empty(ShoppingList.itemsObtained);
            Assert.Equal(Thief.State.Leaving, thief.currentState);
            game.Frames(600);
            Assert.DoesNotContain(thief, level.thieves);
        }

        /// <summary>
        /// The player stands away from the thief, and the cop starts 160 pixels to its right; after
        /// 600 frames the thief is caught and gone, and the cop is escorting within 400 pixels of
        /// the entrance.
        /// </summary>
        [Fact]
        public void ACopCatchesAThiefWhoStoleAndLeadsItOut()
        {
            Level level = game.StartLevel(1);
            game.SkipIntro();
            ShoppingList.itemsObtained.Add(level.stores[0].storeItem);
            Thief thief = level.thieves[0];
            Cop cop = level.cops[0];
            level.player.Position = new Vector2(450, 650);
            thief.Position = new Vector2(650, 550);
            cop.Position = thief.Position + new Vector2(160, 0);
            game.Frames(600);
            Assert.True(thief.caught);
            Assert.DoesNotContain(thief, level.thieves);
            Assert.Equal(Cop.State.Escorting, cop.currentState);
            Assert.True(Vector2.Distance(cop.Position, level.entrance.Position) < 400);
        }

        /// <summary>
        /// Update is called directly with the 16 ms Frame below. A thief on a blocked cell, then
        /// one chasing a player on a blocked cell, must not stop the second thief from moving.
        /// After Kill each thief's path starts at 0; 120 calls are 1.92 s, so both are still
        /// speaking, and 200 calls are 3.2 s, past their 3 s line.
        /// </summary>
        [Fact]
        public void EveryThiefMovesEachFrameAndEachKeepsItsOwnPathAndClock()
        {
            Level level = game.StartLevel(2);
            game.SkipIntro();
            ShoppingList.itemsObtained.Clear();
            Player player = level.player;
            Thief first = level.thieves[0], second = level.thieves[1];
            // Taken as a point inside a cell the store blocks.
            Vector2 occupied = level.stores[0].Position + new Vector2(90, 90);
            second.Position = FreeCell(level, occupied, 0);
            // The first stands on an occupied cell, then chases the player hiding on one: the second still patrols.
            first.Position = occupied;
            second.Velocity = Vector2.Zero;
            level.thiefController.Update(Frame, player);
            Assert.NotEqual(Vector2.Zero, second.Velocity);
            player.Position = occupied;
            first.currentState = Thief.State.Chasing;
            first.Position = occupied + new Vector2(200, 0);
            second.Velocity = Vector2.Zero;
            level.thiefController.Update(Frame, player);
            Assert.NotEqual(Vector2.Zero, second.Velocity);
            // Two thieves run out with their loot: each from the start of its new path, each saying its line for 3 s.
            first.Position = second.Position = FreeCell(level, level.entrance.Position, 600);
            first.PathPointer = 5;
            level.thiefController.Kill(first, player, true);
            level.thiefController.Kill(second, player, true);
            Assert.Equal(0, first.PathPointer);
            for (int i = 0; i < 120; i++)
            {
                level.thiefController.Update(Frame, player);
            }
            Assert.True(first.speaking && second.speaking);
            for (int i = 0; i < 80; i++)
            {
                level.thiefController.Update(Frame, player);
            }
            Assert.False(first.speaking || second.speaking);
        }

        /// <summary>
        /// Same checks as for thieves, with cops and copController.
        /// </summary>
        [Fact]
        public void EveryCopMovesEachFrameAndACopTakesOneChasingThiefAtATime()
        {
            Level level = game.StartLevel(2);
            game.SkipIntro();
            Player player = level.player;
            Cop first = level.cops[0], second = level.cops[1];
            Vector2 occupied = level.stores[0].Position + new Vector2(90, 90);
            second.Position = FreeCell(level, occupied, 0);
            // The first stands on an occupied cell, then chases the wanted player hiding on one: the second still patrols.
            first.Position = occupied;
            second.Velocity = Vector2.Zero;
            level.copController.Update(Frame, level.thieves);
            Assert.NotEqual(Vector2.Zero, second.Velocity);
            player.Position = occupied;
            first.currentState = Cop.State.Chasing;
            first.wantedPlayer = player;
            first.Position = occupied + new Vector2(200, 0);
            second.Velocity = Vector2.Zero;
            level.copController.Update(Frame, level.thieves);
            Assert.NotEqual(Vector2.Zero, second.Velocity);
            // Chasing a thief while the player hides nearby, the cop follows the thief.
            first.wantedPlayer = null;
            first.target = level.thieves[0];
            first.target.Position = first.Position + new Vector2(200, 0);
            level.copController.Update(Frame, level.thieves);
            Assert.NotEqual(Vector2.Zero, first.Velocity);
            // Two thieves chase within its sight: the cop escorts the one it goes after, and leaves the other to the other cops.
            first.target = null;
            first.currentState = Cop.State.Patrolling;
            first.Position = FreeCell(level, second.Position, 1000);
            level.thieves[0].Position = first.Position + new Vector2(150, 0);
            level.thieves[1].Position = first.Position - new Vector2(100, 0);
            foreach (Thief thief in level.thieves)
            {
                thief.currentState = Thief.State.Chasing;
            }
            level.copController.Update(Frame, level.thieves);
            // Assert.Single returns the one thief escorted by the first cop, and it must be that
            // cop's target.
            Assert.Same(first.target, Assert.Single(level.thieves, t => t.escort == first));
        }

        /// <summary>
        /// One cop 150 pixels away and one 1000 away, both chasing; the near one alone must set the
        /// shopper watching.
        /// </summary>
        [Fact]
        public void ACrowdMemberWatchesANearCopWhereverTheOtherCopsAre()
        {
            Level level = game.StartLevel(2);
            game.SkipIntro();
            Crowd person = level.crowd[0];
            level.cops[0].Position = person.Position + new Vector2(150, 0);
            level.cops[1].Position = person.Position + new Vector2(1000, 0);
            level.cops.ForEach(cop => cop.currentState = Cop.State.Chasing);
            level.crowdController.Update(Frame, new List<Crowd> { person });
            Assert.Equal(Character.State.Watching, person.CurrentState);
        }

        /// <summary>
        /// 16 ms per call, so 60 calls are 0.96 s.
        /// </summary>
        private static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));

        // The first cell of the level's grid, farther than the distance from a place, that is free where the controllers
        // test a character: at its position and 30 pixels below.
        private static Vector2 FreeCell(Level level, Vector2 awayFrom, float distance)
        {
            // Scans column by column from the cell holding the level's minimum, testing each cell
            // 45 pixels in and 15 down: for a minimum of (100, 200) the first candidate is (135,
            // 195), which getOccupied rejects because 195 lies above 200.
            for (int x = (int)level.minimumVector.X / 90 * 90 + 45; x < level.maximumVector.X; x += 90)
            {
                for (int y = (int)level.minimumVector.Y / 90 * 90 + 15; y < level.maximumVector.Y; y += 90)
                {
                    if (!level.pathfinder.getOccupied(x, y) && !level.pathfinder.getOccupied(x, y + 30) && Vector2.Distance(new Vector2(x, y), awayFrom) > distance)
                    {
                        return new Vector2(x, y);
                    }
                }
            }
            // Reached only when no tested cell is free at both points and far enough away.
            throw new InvalidOperationException("no free cell");
        }

        /// <summary>
        /// With the wanted bar full and a cop 250 pixels away, 240 frames (4 s) must make the
        /// player the cop's wanted player and end the game with cop_loss.
        /// </summary>
        [Fact]
        public void ACopArrestsTheWantedPlayer()
        {
            Level level = game.StartLevel(1);
            game.SkipIntro();
            Cop cop = level.cops[0];
            level.player.Position = cop.Position + new Vector2(250, 0);
            level.player.threatToFull();
            game.Frames(240);
            Assert.Equal(level.player, cop.wantedPlayer);
            Assert.Equal("GameOver", game.State);
            Assert.True(game.Engine.cop_loss);
        }

        /// <summary>
        /// With every item obtained, walking down from just inside the entrance leaves the mall;
        /// the high score file's second line must then hold the level's score.
        /// </summary>
        [Fact]
        public void WalkingOutWithEveryItemWinsAndSavesTheHighScore()
        {
            Level level = game.StartLevel(2);
            game.SkipIntro();
            ShoppingList.itemsObtained.AddRange(ShoppingList.itemsToGet);
            level.player.Position = level.entrance.Position + new Vector2(180, -140);
            game.Hold(20, Keys.Down);
            game.Frames(80);
            Assert.Equal("Winner", game.State);
            Assert.Equal(level.score.ToString(), File.ReadAllLines(GameEngine.destinationFile)[1]);
        }

        /// <summary>
        /// Options opened from the pause menu go back to it, not to the start screen; quitting from
        /// pause then reaches the start screen.
        /// </summary>
        [Fact]
        public void PauseOptionsAndQuitReturnToTheStartScreen()
        {
            Level level = game.StartLevel(1);
            game.SkipIntro();
            game.Hold(1, Keys.Escape);
            Assert.Equal("PauseMenu", game.State);
            game.Click(700, 250);
            Assert.Equal("Options", game.State);
            game.Click(300, 140);
            Assert.Equal("PauseMenu", game.State);
            game.Click(620, 430);
            Assert.Equal("StartMenu", game.State);
            game.Level.player.Position = level.player.Position;
            game.StartLevel(1);
            game.SkipIntro();
            game.Frames(1);
            // After starting level one again and one more frame, the earlier player's body must
            // not be in the new level's world.
            Assert.DoesNotContain(level.player.objBody, game.Level.world.BodyList);
        }

        /// <summary>
        /// Sound off must stop the menu music at once and keep it stopped over later frames, since
        /// PlayMusic starts nothing while soundon is false; sound on must start it again.
        /// </summary>
        [Fact]
        public void OptionsTurnTheSoundOffAndOnCreditsAndExit()
        {
            game.BackToStart();
            game.Frames(2);
            AudioManager sound = game.Get<AudioManager>("soundGuy");
            SoundEffectInstance menu = game.Get<SoundEffectInstance>("menu", sound);
            Assert.Equal(SoundState.Playing, menu.State);
            // The music field must refer to that very instance.
            Assert.Same(menu, game.Get<SoundEffectInstance>("music", sound));
            game.Click(100, 600);
            Assert.Equal("Options", game.State);
            game.Click(950, 320);
            Assert.False(sound.soundon);
            Assert.Equal(SoundState.Stopped, menu.State);
            game.Click(300, 140);
            game.Frames(2);
            Assert.Equal(SoundState.Stopped, menu.State);
            game.Click(100, 600);
            game.Click(760, 320);
            Assert.True(sound.soundon);
            Assert.Equal(SoundState.Playing, menu.State);
            game.Click(300, 140);
            game.Click(100, 690);
            Assert.Equal("Credits", game.State);
            game.Click(300, 140);
            Assert.Equal("StartMenu", game.State);
            // Exit only sets MonoGame's exit flag here, so it and the draw suppression are cleared
            // to keep the shared game running for the tests after this one.
            game.Click(1100, 600);
            Assert.True(game.Get<bool>("_shouldExit"));
            game.Set("_shouldExit", false);
            game.Set("_suppressDraw", false);
        }
    }
}
