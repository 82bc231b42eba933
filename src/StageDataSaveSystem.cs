using NCMB;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The online store of player-made stages, through NCMB. Stage records are in the class
/// "StageData", and each player's name and favourite IDs in "UserData". Every load shows
/// UserStageManager's loading panel, then fills the cards; a failure shows the error panel.
/// </summary>
public static class StageDataSaveSystem {
  const string STAGE_CLASS = "StageData";
  const string USER_CLASS = "UserData";

  /// <summary>
  /// Lower edges of the clear-rate bands of UserStageManager.PercentsByLevel, by levelIndex. A band
  /// takes its lower edge but not its upper one (the next band's lower edge), and the top band
  /// also takes 100%. A stage with no plays has the rate 0, so it is in "0%~1%".
  /// </summary>
  static readonly double[] BandEdges = { 0.7, 0.5, 0.3, 0.1, 0.01, 0 };

  /// <summary>
  /// Days looked back by the ranking, indexed by RankType: DAY, WEEK, MONTH. ALL looks at any time.
  /// </summary>
  static readonly int[] RankDays = { 1, 7, 30 };

  static UserStageManager usm {
    get { return UserStageManager.Instance; }
  }

  /// <summary>
  /// The player's ID, made once and kept in PlayerPrefs. Stage and user records carry it.
  /// </summary>
  static string UserID {
    get {
      string id = PlayerPrefs.GetString( "UserID", string.Empty );
      if ( id.Length == 0 ) {
        id = StringUtils.GeneratePassword( 10 );
        PlayerPrefs.SetString( "UserID", id );
        PlayerPrefs.Save();
      }
      return id;
    }
  }

  /// <summary>
  /// The player's own stages, oldest first, so a new stage takes the slot after the others. The
  /// saved name and favourite IDs are passed on first.
  /// </summary>
  public static void LoadMyStageList() {
    usm.LoadingActive( true );
    findUser( ( NCMBObject user ) => {
      if ( user.ObjectId != null ) {
        usm.SetMyName( (string)user["UserName"] );
        usm.SetFavoData( (ArrayList)user["FavoIDList"] );
      }
      load( stageQuery().WhereEqualTo( "UserID", UserID ).OrderByAscending( "createDate" ) );
    } );
  }

  public static void LoadStageList_New() {
    load( releasedQuery().OrderByDescending( "createDate" ) );
  }

  public static void LoadStageList_Rank( int rankType, bool isPlayRank ) {
    load( rankQuery( rankType, isPlayRank ) );
  }

  /// <summary>
  /// Only published stages are found by ID, as only they show it in the editor.
  /// </summary>
  public static void LoadStageList_Search( string id ) {
    load( releasedQuery().WhereEqualTo( "objectId", id ) );
  }

  public static void LoadStageList_SearchByName( string userName ) {
    load( releasedQuery().WhereEqualTo( "UserName", userName ).OrderByDescending( "createDate" ) );
  }

  /// <summary>
  /// The backend cannot filter by a ratio, so the band is kept after the query, which therefore
  /// asks for as many records as it may.
  /// </summary>
  public static void LoadStageList_Search( int rankType, bool isPlayRank, int levelIndex ) {
    NCMBQuery<NCMBObject> query = rankQuery( rankType, isPlayRank );
    query.Limit = 1000;
    load( query, levelIndex );
  }

  public static void LoadStageList_Favo( List<string> ids ) {
    load( stageQuery().WhereContainedIn( "objectId", ids ) );
  }

  /// <summary>
  /// Saves the name in the player's record and in every stage of the player.
  /// </summary>
  public static void ChangeMyName( string newName ) {
    findUser( ( NCMBObject user ) => {
      user["UserName"] = newName;
      user.SaveAsync( onSaved );
    } );
    stageQuery().WhereEqualTo( "UserID", UserID ).FindAsync( ( List<NCMBObject> objList, NCMBException e ) => {
      if ( e != null ) {
        usm.ErrorActive( true );
        return;
      }
      foreach ( NCMBObject obj in objList ) {
        obj["UserName"] = newName;
        obj.SaveAsync( onSaved );
      }
    } );
  }

  public static void SaveStage_New() {
    saveStage( string.Empty, editorStageInfoList(), false );
  }

  public static void SaveStage_Overwrite() {
    saveStage( usm.CurrentStageID, editorStageInfoList(), false );
  }

  /// <summary>
  /// Publishes the current stage as it was when the cleared play started (StartStage keeps that
  /// layout in CurrentStageInfoList). A stage without an ID yet is saved as a new one.
  /// </summary>
  public static void ReleaseStage() {
    saveStage( usm.CurrentStageID, usm.CurrentStageInfoList, true );
  }

  /// <summary>
  /// Adds amount to a count ("Count_Played", "Count_Completed" or "Count_Fovorite") of the current
  /// stage, on the stored value so that counts of other players are kept.
  /// </summary>
  public static void AddCount( string key, int amount ) {
    NCMBObject obj = new NCMBObject( STAGE_CLASS );
    obj.ObjectId = usm.CurrentStageID;
    obj.FetchAsync( ( NCMBException e ) => {
      if ( e != null ) {
        usm.ErrorActive( true );
        return;
      }
      obj[key] = Convert.ToInt32( obj[key] ) + amount;
      obj.SaveAsync( onSaved );
    } );
  }

  /// <summary>
  /// Adds the current stage to, or removes it from, the player's favourite IDs, and moves its
  /// favourite count by one.
  /// </summary>
  public static void SaveFavo( bool isFavo ) {
    string id = usm.CurrentStageID;
    findUser( ( NCMBObject user ) => {
      ArrayList favoIDs = (ArrayList)user["FavoIDList"];
      favoIDs.Remove( id );
      if ( isFavo ) {
        favoIDs.Add( id );
      }
      user.SaveAsync( ( NCMBException e ) => {
        if ( e != null ) {
          usm.ErrorActive( true );
          return;
        }
        usm.SetFavoData( favoIDs );
      } );
    } );
    AddCount( "Count_Fovorite", isFavo ? 1 : -1 );
  }

  static NCMBQuery<NCMBObject> stageQuery() {
    return new NCMBQuery<NCMBObject>( STAGE_CLASS );
  }

  static NCMBQuery<NCMBObject> releasedQuery() {
    return stageQuery().WhereEqualTo( "IsReleased", true );
  }

  /// <summary>
  /// Published stages made within the rank period, most played (isPlayRank) or most favourited first.
  /// </summary>
  static NCMBQuery<NCMBObject> rankQuery( int rankType, bool isPlayRank ) {
    NCMBQuery<NCMBObject> query = releasedQuery();
    if ( rankType < RankDays.Length ) {
      query.WhereGreaterThanOrEqualTo( "createDate", DateTime.UtcNow.AddDays( -RankDays[rankType] ) );
    }
    return query.OrderByDescending( isPlayRank ? "Count_Played" : "Count_Fovorite" );
  }

  static bool isInBand( int played, int completed, int levelIndex ) {
    double rate = played == 0 ? 0 : (double)completed / played;
    return BandEdges[levelIndex] <= rate && ( levelIndex == 0 || rate < BandEdges[levelIndex - 1] );
  }

  /// <summary>
  /// Runs the query and shows its stages on the cards. levelIndex, when 0 or more, keeps only the
  /// stages in that clear-rate band.
  /// </summary>
  static void load( NCMBQuery<NCMBObject> query, int levelIndex = -1 ) {
    usm.LoadingActive( true );
    query.FindAsync( ( List<NCMBObject> objList, NCMBException e ) => {
      usm.LoadingActive( false );
      if ( e != null ) {
        Debug.Log( "load error : " + e.Message );
        usm.ErrorActive( true );
        return;
      }
      usm.AllClearStageData();
      foreach ( NCMBObject obj in objList ) {
        int played = Convert.ToInt32( obj["Count_Played"] );
        int completed = Convert.ToInt32( obj["Count_Completed"] );
        if ( levelIndex >= 0 && !isInBand( played, completed, levelIndex ) ) {
          continue;
        }
        usm.AddStageData( obj.ObjectId,
                          Convert.ToString( obj["UserName"] ),
                          Convert.ToString( obj["Title"] ),
                          played,
                          completed,
                          Convert.ToInt32( obj["Count_Fovorite"] ),
                          Convert.ToBoolean( obj["IsReleased"] ),
                          (ArrayList)obj["StageInfoList"],
                          Convert.ToInt32( obj["PossibleCut"] )
                        );
      }
      usm.ShowStageData();
    } );
  }

  /// <summary>
  /// Hands the player's record to found. A player without one gets a new record, not yet saved
  /// (no ObjectId), named "No Name" and with no favourites.
  /// </summary>
  static void findUser( Action<NCMBObject> found ) {
    new NCMBQuery<NCMBObject>( USER_CLASS ).WhereEqualTo( "UserID", UserID ).FindAsync( ( List<NCMBObject> objList, NCMBException e ) => {
      if ( e != null ) {
        usm.LoadingActive( false );
        usm.ErrorActive( true );
        return;
      }
      if ( objList.Count > 0 ) {
        found( objList[0] );
        return;
      }
      NCMBObject user = new NCMBObject( USER_CLASS );
      user["UserID"] = UserID;
      user["UserName"] = "No Name";
      user["FavoIDList"] = new ArrayList();
      found( user );
    } );
  }

  static ArrayList editorStageInfoList() {
    return Utility.DoubleArrayListToArrayList( StageEdditorManager.Instance.GetCurrentObjInfoByDoubleArrayList() );
  }

  /// <summary>
  /// A new stage (empty id) gets the player's ID and zero counts. An existing one keeps its counts,
  /// as only the keys set here are updated. Going back to the list follows a successful save.
  /// </summary>
  static void saveStage( string id, ArrayList stageInfoList, bool isReleased ) {
    NCMBObject obj = new NCMBObject( STAGE_CLASS );
    if ( id.Length == 0 ) {
      obj["UserID"] = UserID;
      obj["Count_Played"] = 0;
      obj["Count_Completed"] = 0;
      obj["Count_Fovorite"] = 0;
    } else {
      obj.ObjectId = id;
    }
    obj["UserName"] = usm.MyShareName.Length == 0 ? "No Name" : usm.MyShareName;
    obj["Title"] = usm.CurrentStageTitle;
    obj["IsReleased"] = isReleased;
    obj["StageInfoList"] = stageInfoList;
    obj["PossibleCut"] = usm.CurrentPossibleCut;
    obj.SaveAsync( ( NCMBException e ) => {
      if ( e != null ) {
        usm.ErrorActive( true );
        return;
      }
      usm.BackToUserStageScene();
    } );
  }

  static void onSaved( NCMBException e ) {
    if ( e != null ) {
      usm.ErrorActive( true );
    }
  }
}
