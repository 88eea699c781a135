using System.Threading;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Bleed_II.EndlessMode;
namespace Bleed_II
{
  /// <summary>
  /// Loading screen that runs generateLevel on a worker thread while the characters run across the
  /// stage markers toward the next one.
  /// </summary>
  public class GameState_EndlessGeneration : MIRIZOGameState
  {
  // ---------------------------------- STATE MANAGEMENT
    private static GameState_EndlessGeneration instance;
    private GameState_EndlessGeneration()
    {
      musicTrack = MIRIZOAudioEngine.NULL_MUSIC_CUE;
    }
    /// <summary>
    /// The flag is overwritten on every call, so a call with no argument clears it.
    /// </summary>
    public static GameState_EndlessGeneration GetInstance(bool isStartingEndlessMode = false)
    {
      if (instance == null)
        instance = new GameState_EndlessGeneration();
      
      // we can pass environments around to indiate the 'base' level
      // that we're going to proc gen turning off & we can activate mode this way
      IS_STARTING_ENDLESS_MODE = isStartingEndlessMode;
      
      return instance;
    }
  // -------------------------------- RESOURCES
    protected Texture2D characterSprites;
    
    #pragma warning disable 0169 // disable not-used warning
    protected override void loadContent()
    {
      characterSprites = Game1.Instance.Content.Load<Texture2D>("Sprites/Cinematics/playerCinematics");
      base.loadContent();
    }
    #pragma warning restore 0169
  // ---------------------------------- GENERAL FUNCTIONS
    private static bool IS_STARTING_ENDLESS_MODE;
    
    private Thread generationThread;
    
    private void generateLevel()
    {
      bool flipEnvironment = false;
      
      // if coming from playing, we may want to flip teh new environment around
      // if this environment is right-to-left
      if (!IS_STARTING_ENDLESS_MODE && MIRIZOEndlessModeEngine.CurrentEnvironment != null)
        flipEnvironment = MIRIZOEndlessModeEngine.CurrentEnvironment.EnvironmentEndsRightToLeft;
      
      // get next environment
      EndlessEnvironmentType first = MIRIZOEndlessModeEngine.GetNewEnvironmentType();
      // SizeOf stands for no second environment here; a second one is added only once
      // CurrentEnvironmentNumber reaches MaxLevel.
      EndlessEnvironmentType second = EndlessEnvironmentType.SizeOf; // no boss by default for endless mode
      if (MIRIZOEndlessModeEngine.CurrentEnvironmentNumber >= MIRIZOEndlessModeEngine.MaxLevel)
        second = MIRIZOEndlessModeEngine.GetNewEnvironmentType(); // now add the boss
      
      // this is the only place we create a pair for this
      EndlessEnvironment proposed = new EEnv_Virtual(first, second);
      
      // does not actually change the CurrentEnvironment, only the
      // MIRIZOEndlessModeEngine.environmentBeingGenerated property
      MIRIZOEndlessModeEngine.GenerateLevel(proposed, flipEnvironment);
    }
    
    public override void Reset()
    {
      cineTimer = 0;
      cinePhase = 0;
      // Environment numbers 0 and 1 both start on the first marker, so the indicator begins one
      // marker behind the target chosen in mainUpdate. Numbers 4 and up share the last marker.
      switch (MIRIZOEndlessModeEngine.CurrentEnvironmentNumber)
      {
        case 0: indicatorPosX = levelIndicator1.X; break;
        case 1: indicatorPosX = levelIndicator1.X; break;
        case 2: indicatorPosX = levelIndicator2.X; break;
        case 3: indicatorPosX = levelIndicator3.X; break;
        case 4: indicatorPosX = levelIndicator4.X; break;
        default: indicatorPosX = levelIndicator5.X; break;
      }
      
      base.Reset();
    }
  // ---------------------------------- UPDATE LOOP
    private int animRunFrameX;
    private float animRunTimer;
    
    private float cineTimer;
    private int cinePhase;
    
    private float indicatorPosX;
    
    protected override void backgroundUpdate(GameTime gameTime)
    {
      // always
      MIRIZOGameState.GameStateBackground.Update(gameTime);
      
      // separate timer
      animRunTimer += gameTime.ElapsedGameTime.Milliseconds;
      // 64 ms per frame across eight frames (0 to 7), so one run cycle takes 512 ms.
      if (animRunTimer >= 64)
      {
        animRunFrameX++;
        animRunTimer = 0;
      }
      if (animRunFrameX < 0 || animRunFrameX > 7)
        animRunFrameX = 0;
      
      // main
      base.backgroundUpdate(gameTime);
    }
    protected override void mainUpdate(GameTime gameTime)
    {
      if (cinePhase == 0)
      {
        // actually, check to make sure we're not in transition
        if (MIRIZOGameStateEngine.InTransition)
          return;
        
        // give it a little bit of a pause
        cineTimer += gameTime.ElapsedGameTime.Milliseconds;
        // 100 ms pause before generation starts. generateLevel advances the environment, so the
        // thread is started only here, once per pass through phase 0.
        if (cineTimer >= 100)
        {
          // note: generateLevel() advances to the next environment type;
          // we REALLY don't want to call this every time we re-enter GameState_EndlessGeneration
          
          // now start the main thread for this - generate the level
          generationThread = new Thread(generateLevel);
          // The thread runs generateLevel in the background while this screen keeps updating and
          // drawing.
          generationThread.Start();
          cinePhase++;
          cineTimer = 0;
        }
      }
      else if (cinePhase == 1)
      {
        cineTimer += gameTime.ElapsedGameTime.Milliseconds;
        
        // wait for generation to complete
        // principle is - we update the indicator once generation has completed - there's a little pause
        // and then update the indicator to the next position
        if (!generationThread.IsAlive && cineTimer > 500)
        {
          cineTimer = 0;
          cinePhase++;
        }
      }
      else
      {
        cineTimer += gameTime.ElapsedGameTime.Milliseconds;
        // After this 100 ms the state change is requested on every frame until this state is left.
        if (cineTimer > 100) // movement translation animation
        {
          // go to play
          if (IS_STARTING_ENDLESS_MODE)
            GameState_Playing.GetInstance().BeginEndlessMode(MIRIZOEndlessModeEngine.CurrentEnvironment, null);
          else
            GameState_Playing.GetInstance().EnterEndlessLevel(MIRIZOEndlessModeEngine.CurrentEnvironment, false, null);
        }
      }
      
      base.mainUpdate(gameTime);
      
      
      // translate animation is common
      if (cinePhase > 0)
      {
        float target = 0;
        switch (MIRIZOEndlessModeEngine.CurrentEnvironmentNumber)
        {
          case 0: target = levelIndicator1.X; break;
          case 1: target = levelIndicator2.X; break;
          case 2: target = levelIndicator3.X; break;
          case 3: target = levelIndicator4.X; break;
          case 4: target = levelIndicator5.X; break;
          default: target = levelIndicator5.X; break; // boss level
        }
        // The step is clamped to 0 to 4 px per frame, so the indicator only moves right. For
        // example, 240 toward 440 gives a Lerp step of 80, clamped to 4.
        indicatorPosX += MathHelper.Clamp(MathHelper.Lerp(indicatorPosX, target, 0.4f)-indicatorPosX, 0, 4);
      }
      
      
      // common
      animatedDotsTimer += gameTime.ElapsedGameTime.Milliseconds;
      // The dots here step every 200 ms, twice as fast as on the game-over screen.
      if (animatedDotsTimer >= 200)
      {
        animatedDots++;
        if (animatedDots > 3)
          animatedDots = 0;
        
        animatedDotsTimer = 0;
      }
    }
  // ---------------------------------- DRAW FUNCTIONS
    // actually 4 times this.. but they're constants so kind of doesn't matter
    private Vector2 levelIndicator1 { get { return new Vector2(60, 114) * 4; } }
    /// <summary>
    /// The markers are 50 units apart, times 4, so 200 px apart on screen.
    /// </summary>
    private Vector2 levelIndicator2 { get { return new Vector2(110, 114) * 4; } }
    private Vector2 levelIndicator3 { get { return new Vector2(160, 114) * 4; } }
    private Vector2 levelIndicator4 { get { return new Vector2(210, 114) * 4; } }
    private Vector2 levelIndicator5 { get { return new Vector2(260, 114) * 4; } }
    private Vector2 IndicatorPos { get { return new Vector2(indicatorPosX, 97 * 4); } }
    
    /// assumes running right, which is correct for endless mode
    private Vector2 PlayerOnePos { get {
      // In coop the two players stand 8 units (32 px) to each side of the indicator; solo centres
      // player one on it.
      if (Game1.IsCoop)
        return IndicatorPos + new Vector2(-8, -24)*4;
      else
        return IndicatorPos + new Vector2(0, -24)*4;
    } }
    private Vector2 PlayerTwoPos { get {
      return IndicatorPos + new Vector2(8, -24)*4;
    } }
    
    // animate the dots
    private int animatedDots = 1;
    private int animatedDotsTimer;
    private string animatedDotsString
    {
      get
      {
        if (animatedDots <= 0)
          return string.Empty;
        else if (animatedDots == 1)
          return ".";
        else if (animatedDots == 2)
          return "..";
        else
          return "...";
      }
    }
    
    // ---------------------------------- DRAW LOOP
    protected override void mainDraw(SpriteBatch spriteBatch)
    {
      spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, 
        DepthStencilState.None, RasterizerState.CullNone, null, ResolutionHelper.getTransformationMatrix());
      
      // solid black; covers whole scren
      spriteBatch.Draw(Game1.Empty, new Rectangle(0, 0, 1280, 720), Color.Black);
      
      // first draw the indicator
      spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, 
                       IndicatorPos, 
                       new Rectangle(16*2, 138*2, 14, 12), 
                       Color.White,
                       0, new Vector2(7, 6), 4, SpriteEffects.None, 0);
      
      // draw 'character(s)'
      if (Game1.IsCoop)
        drawCharacter(spriteBatch, PlayerTwoPos, Game1.PlayerTwo, true);
      // Player two is drawn first, so player one is drawn on top.
      drawCharacter(spriteBatch, PlayerOnePos, Game1.Player);
      
      // draw chevrons
      drawChevron(spriteBatch, levelIndicator1, (MIRIZOEndlessModeEngine.CurrentEnvironmentNumber <= 0), 0);
      drawChevron(spriteBatch, levelIndicator2, (MIRIZOEndlessModeEngine.CurrentEnvironmentNumber == 1), 1);
      drawChevron(spriteBatch, levelIndicator3, (MIRIZOEndlessModeEngine.CurrentEnvironmentNumber == 2), 2);
      drawChevron(spriteBatch, levelIndicator4, (MIRIZOEndlessModeEngine.CurrentEnvironmentNumber == 3), 3);
      // The first and last markers use <= and >=, so out-of-range numbers still highlight an end
      // marker.
      drawChevron(spriteBatch, levelIndicator5, (MIRIZOEndlessModeEngine.CurrentEnvironmentNumber >= 4), 4);
      
      // now this is going to indicate generating
      string textString = MIRIZOResource.GetString("Endless_Generating_Message") + " " + ((MIRIZOEndlessModeEngine.CurrentEnvironmentNumber+1).ToString());
      // Width is measured without the dots, so the text stays centred while the dots change.
      int textWidth = (int)(MIRIZOResource.FontMenuItems.MeasureString(textString).X);
      MIRIZOMenuItem.DrawTextWithBorder(spriteBatch, new Vector2(640-(textWidth/2), 124 * 4), 
                                     textString + animatedDotsString,
                                     MIRIZOMenuItem.GetColourBG(false), MIRIZOMenuItem.GetColourFG(false));
      
      
      spriteBatch.End();
    }
    
    private void drawChevron(SpriteBatch spriteBatch, Vector2 center, bool isHighlighted, int levelNumber)
    {
      // top of list (highlighted) is actually on the left
      int animState = 0;
      // animState picks the left (highlighted) or right (plain) cell of the sprite pair.
      if (!isHighlighted)
        animState = 1;
      
      // chev is centered
      // the SourceRect Width is 30, MenuItem numbers go up to 48.. so it fits just right.
      spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, new Rectangle(80*2 + animState*15*2, 246*2, 15*2, 10*2), Color.White, 
                       0, new Vector2(15, 10), 4, SpriteEffects.None,  0);
      
      // the start and end 'nodes' are different
      if (levelNumber < 0 || levelNumber >= MIRIZOEndlessModeEngine.MaxLevel)
      {
        // the source rect width here is 16 so it fits well in our width of 30
        spriteBatch.Draw(MIRIZOGameStateEngine.MenuItemsTexture, center, new Rectangle(64*2 + animState*8*2, 246*2, 8*2, 10*2), Color.White,
                         0, new Vector2(8, 10), 4, SpriteEffects.None, 0);
      }
      else
      {
        // Markers from 0 up to MaxLevel-1 show their number counted from 1; the others get the
        // end-node sprite.
        MIRIZOMenuItem.DrawTextWithBorderCentered(spriteBatch, center + new Vector2(0, 1)*4, (levelNumber+1).ToString(), 
                                               MIRIZOMenuItem.GetColourBG(isHighlighted), MIRIZOMenuItem.GetColourFG(isHighlighted));
      }
    }
    
    /// <summary>
    /// x selects a row and y a 512 px wide column block of the sprite sheet, despite the names.
    /// </summary>
    private void drawCharacter(SpriteBatch spriteBatch, Vector2 charPos, Player player, bool offsetAnimation = false)
    {
      if (player == null)
        return;
      
      // we store the "proper" location by the character sheet, use that now
      int x = 0;
      int y = 0;
      // Subclasses are checked before their base classes, so each _P2 type gets its own cell and
      // isn't matched by the first-player branch.
      if (player is Player_Plucky)
      {
        if (player is Player_Plucky_P2)
        {
          y = 1;
          x = 5;
        }
        else
        {
          y = 1;
          x = 1;
        }
      }
      else if (player is Player_Valentine)
      {
        if (player is Player_Valentine_P2)
        {
          y = 1;
          x = 4;
        }
        else
        {
          y = 1;
          x = 0;
        }
      }
      else if (player is Player_White)
      {
        if (player is Player_White_P2)
        {
          y = 0;
          x = 5;
        }
        else
        {
          y = 1;
          x = 2;
        }
      }
      else if (player is Player_ClawedGirl)
      {
        if (player is Player_ClawedGirl_P2)
        {
          y = 0;
          x = 4;
        }
        else
        {
          y = 0;
          x = 3;
        }
      }
      else if (player is Player_Rival || player is Player_RivalLimited)
      {
        y = 0;
        x = 2;
      }
      else if (player is Player_Twyn)
      {
        y = 0;
        x = 1;
      }
      else {
        y = 0;
        x = 0;
      }
      
      // the runners are all the same
      int runnerAnimFrame = animRunFrameX;
      if (offsetAnimation)
      {
        // Player two runs one frame ahead, wrapping 7 to 0, so the two runners aren't in step.
        runnerAnimFrame++;
        if (runnerAnimFrame >= 8)
          runnerAnimFrame -= 8;
      }
      
      // draw it
      spriteBatch.Draw(
        characterSprites,
        charPos, // note that Origin is 19,36 which are the centers of each cell we index into below
        new Rectangle(y*512 + runnerAnimFrame*38, 15*4 + x*30*4, 38, 15*4),
        Color.White,
        0,
        new Vector2(19, 36),
        4,
        SpriteEffects.None,
        0);
    }
  }
}
