/*
 * Two small data types. MarksResult keeps a fixed set of completion flags that are set by index
 * and checked together, and GameOperationScoreData pairs an operation result with a score.
 */
using System;


public class MarksResult : Object

{

    public bool[] marksResults;

    

    //initial marks before the yield time goes down

    public MarksResult(int length)

    {

        marksResults = new bool[length];

        for (int i = 0; i < length; i++)

        {

            marksResults[i] = false;

        }

    }

    

    //check one mark 

    public void SomeFinished(int pOrder)

    {

        // An index outside 0 to length minus 1 throws IndexOutOfRangeException.
        marksResults[pOrder] = true;

    }



    //check is all done

    public bool AllFinished(bool pReset = true)

    {

        // Returns false at the first unset flag and leaves the flags as they are; only a full
        // success clears them when pReset is true, so a second call then returns false. With
        // length zero it always returns true.
        for (int i = 0; i < marksResults.Length; i++)

        {

            if (!marksResults[i])

                return false;

        }



        //default is reset

        if (pReset)

        {

            AllReset();

        }



        return true;

    }



    public void AllReset()

    {

        for (int i = 0; i < marksResults.Length; i++)

        {

            marksResults[i] = false;

        }

    }

}

public class GameOperationScoreData

{

    public GameOperationScoreData(bool pResult, int pScore)

    {

        targetOperationResult = pResult;

        targetScoreValue = pScore;

    }



    public bool targetOperationResult {get; set;}

    public int targetScoreValue{get; set;}

}
