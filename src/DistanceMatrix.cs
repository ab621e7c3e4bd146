using UnityEngine;
using System;
using System.Threading;

/// <summary>
/// This class is an utility class for manipulating matrix of euclidean distance between an array of 3D point
/// It proposes two access to its value, using indexes or object references
/// </summary>
public class DistanceMatrix
{
    /// <summary>
    /// Slots with no point hold -1; live points take indices 0 to count-1, and deleting a point
    /// shifts later slots down, so an identifier stays with its point while its index changes.
    /// </summary>
    public int[] identifiers; //identifier for this points instance
    public bool[] enabled; //is this point activated or should it be considered as "deleted"
    public float[] xs; //x coordinates of the points
    public float[] ys; //y coordinates
    public float[] zs; //z coordinates
    public float[][] dMatrix; //the 2D euclidean distance matrix
    public float minDist = float.MaxValue; //the minimal distance between any two points
    private Thread computingThread;
    public int count; //the number of points (not including size of their dMatrix) contained in this distance matrix
    public int maxCount; //the max size count
    /// <summary>
    /// ComputeAll and both minimum searches write into this array, and the searches return it, so a
    /// caller holding the result sees it change on the next search.
    /// </summary>
    public int[] minDistIndices = { -1, -1 }; //the indices of the two closest points from this distance matrix
    public bool setupDone = false; //bool to know whether or not computation is finished ( if it was threaded )

    /// <summary>
    /// This function initialises this DistanceMatrix with the input arrays
    /// </summary>
    /// <param name="pts_x">The array of float representing x coordinates for a list of points</param>
    /// <param name="pts_y">The array of float representing y coordinates for a list of points</param>
    /// <param name="pts_z">The array of float representing z coordinates for a list of points</param>
    public DistanceMatrix(float[] pts_x, float[] pts_y, float[] pts_z)
    {
        // If the three arrays differ in length, ComputeAll returns early and every array here
        // stays null.
        ComputeAll(pts_x, pts_y, pts_z);
    }

    /// <summary>
    /// overridden
    /// </summary>
    /// <returns>a string with the matrix displayed in it</returns>
    public override string ToString()
    {
        // Prints all maxCount rows and columns, including spare slots at and past count.
        string txt = "";
        for (int i = 0; i < maxCount; i++)
        {
            for (int j = 0; j < maxCount; j++)
            {
                txt += dMatrix[i][j] + "\t\t";
            }
            txt += "\n";
        }
        return txt;
    }

    /// <summary>
    /// This function computes the euclidean distance between two points from indexes in this distance matrix
    /// </summary>
    /// <param name="pIdx">The index of one of the two points</param>
    /// <param name="qIdx">The index of the second point</param>
    /// <returns></returns>
    public float EuclideanDistance(int pIdx, int qIdx)
    {
        // Reads the coordinates directly, so it never depends on dMatrix. Example: (0,0,0) and
        // (1,2,2) give 3.
        return (float)Math.Sqrt(((xs[qIdx] - xs[pIdx]) * (xs[qIdx] - xs[pIdx])) +
                                  ((ys[qIdx] - ys[pIdx]) * (ys[qIdx] - ys[pIdx])) +
                                  ((zs[qIdx] - zs[pIdx]) * (zs[qIdx] - zs[pIdx])));
    }

    /// <summary>
    /// The thread function for computing
    /// </summary>
    private void ComputeAllWorker()
    {
        // Relies on ComputeAllThreaded having allocated every array and set count and maxCount
        // before the thread starts.
        for (int i = 0; i < maxCount; i++)
        {
            identifiers[i] = -1;
            dMatrix[i] = new float[maxCount];
        }

        // Both (i,j) and (j,i) are filled, so the matrix is symmetric with a zero diagonal.
        for (int i = 0; i < count; i++)
        {
            enabled[i] = true;
            identifiers[i] = i;
            for (int j = 0; j < count; j++)
            {
                dMatrix[i][j] = 0f;
                if (i != j)
                {
                    //computes the euclidean distance between the points of indexes i and j for xs, ys and zs
                    dMatrix[i][j] = EuclideanDistance(i, j);
                    // A strict comparison keeps the first pair found on ties, so the stored pair
                    // always has i < j.
                    if (dMatrix[i][j] < minDist)
                    {
                        minDist = dMatrix[i][j];
                        minDistIndices = new int[] { i, j };
                    }
                }
            }
        }
        // Set only after every row has been filled.
        setupDone = true;
    }

    /// <summary>
    /// This function initialises and computes the distance matrix from an array of coordinates for points
    /// </summary>
    /// <param name="pts_x">The array of float representing x coordinates for a list of points</param>
    /// <param name="pts_y">The array of float representing y coordinates for a list of points</param>
    /// <param name="pts_z">The array of float representing z coordinates for a list of points</param>
    public void ComputeAll(float[] pts_x, float[] pts_y, float[] pts_z)
    {
        // On mismatched lengths the previous arrays and results stay as they were.
        if (pts_x.Length != pts_y.Length || pts_x.Length != pts_z.Length)
        {
            Debug.LogError("Error in DistanceMatrix.ComputeAll: xs ys and zs don't have the same size");
            return;
        }

        //initialise arrays and matrix of ints or floats
        count = pts_x.Length;
        // Example: 4 points give maxCount 7, leaving room for 3 AddItem calls; 0 points give 0
        // instead of -1.
        maxCount = Math.Max(count * 2 - 1, 0); //max size if every cell is deleted but one
        // Reset so the minimum from an earlier point set cannot survive.
        minDist = float.MaxValue;
        identifiers = new int[maxCount];
        enabled = new bool[maxCount];
        xs = new float[maxCount];
        ys = new float[maxCount];
        zs = new float[maxCount];
        //the array sizes are twice as big as the actual size of the input arrays, to avoid constant new declaration, we dimension the arrays as if every cell would be deleted except one
        Array.Copy(pts_x, xs, count);
        Array.Copy(pts_y, ys, count);
        Array.Copy(pts_z, zs, count);
        // Every row gets the full maxCount width, so AddItem can write the new column without
        // reallocating.
        dMatrix = new float[maxCount][]; //matrix at full size

        //this works only for the full matrix not the lower triangular one
        for (int i = 0; i < maxCount; i++)
        {
            identifiers[i] = -1;
            dMatrix[i] = new float[maxCount];
        }

        for (int i = 0; i < count; i++)
        {
            enabled[i] = true;
            identifiers[i] = i;
            for (int j = 0; j < count; j++)
            {
                dMatrix[i][j] = 0f;
                if (i != j)
                {
                    //computes the euclidean idstance between the points of indexes i and j for xs, ys and zs
                    dMatrix[i][j] = EuclideanDistance(i, j);
                    if (dMatrix[i][j] < minDist)
                    {
                        minDist = dMatrix[i][j];

                        // Written in place so that callers keeping the returned array see the new
                        // pair.
                        minDistIndices[0] = i;
                        minDistIndices[1] = j;
                    }
                }
            }
        }
    }

    /// <summary>
    /// This function initialises and launch the thread to compute the distance matrix from an array of coordinates for points
    /// </summary>
    /// <param name="pts_x">The array of float representing x coordinates for a list of points</param>
    /// <param name="pts_y">The array of float representing y coordinates for a list of points</param>
    /// <param name="pts_z">The array of float representing z coordinates for a list of points</param>
    public void ComputeAllThreaded(float[] pts_x, float[] pts_y, float[] pts_z)
    {
        // Waits for the previous worker before replacing the arrays it is still writing.
        computingThread?.Join();
        // A new thread is made on each call because a finished Thread cannot be started again.
        computingThread = new Thread(ComputeAllWorker);
        // On mismatched lengths the thread is never started and setupDone keeps its previous
        // value.
        if (pts_x.Length != pts_y.Length || pts_x.Length != pts_z.Length)
        {
            Debug.LogError("Error in DistanceMatrix.ComputeAll: xs ys and zs don't have the same size");
            return;
        }

        //initialise arrays and matrix of ints or floats
        count = pts_x.Length;
        maxCount = Math.Max(count * 2 - 1, 0); //max size if every cell is deleted but one
        minDist = float.MaxValue;
        identifiers = new int[maxCount];
        enabled = new bool[maxCount];
        xs = new float[maxCount];
        ys = new float[maxCount];
        zs = new float[maxCount];
        //the array sizes are twice as big as the actual size of the input arrays, to avoid constant new declaration, we dimension the arrays as if every cell would be deleted except one
        Array.Copy(pts_x, xs, count);
        Array.Copy(pts_y, ys, count);
        Array.Copy(pts_z, zs, count);
        dMatrix = new float[maxCount][]; //matrix at full size
        // Cleared before the start so that callers polling it wait for this run.
        setupDone = false;

        if (!computingThread.IsAlive)
        {
            computingThread.Start();
        }
    }

    /// <summary>
    /// GetDist0 reads the stored matrix, while GetDist recomputes from coordinates. Both take slot
    /// indices, not identifiers.
    /// </summary>
    public float GetDist0(int aIdx, int bIdx)
    {
        return dMatrix[aIdx][bIdx];
    }

    public float GetDist(int aIdx, int bIdx)
    {
        return EuclideanDistance(aIdx, bIdx);
    }

    /// <summary>
    /// Scans only the lower triangle (j &lt; i), since the matrix is symmetric. With fewer than 2
    /// points the result stays {-1, -1}.
    /// </summary>
    public int[] ComputeMinDistIndices0()
    {
        minDist = 9999999f;
        minDistIndices[0] = -1;
        minDistIndices[1] = -1;

        for (int i = 1; i < count; i++)
        {
            for (int j = 0; j < i; j++)
            {
                if (i != j)
                {
                    float d = dMatrix[i][j];
                    if (d < minDist)
                    {
                        minDist = d;
                        minDistIndices[0] = i;
                        minDistIndices[1] = j;
                    }
                }
            }
        }
        return minDistIndices;
    }

    /// <summary>
    /// Same scan as ComputeMinDistIndices0, but each distance is recomputed from the coordinates
    /// instead of read from dMatrix.
    /// </summary>
    public int[] ComputeMinDistIndices()
    {
        minDist = float.MaxValue;
        minDistIndices[0] = -1;
        minDistIndices[1] = -1;

        for (int i = 1; i < count; i++)
        {
            for (int j = 0; j < i; j++)
            {
                if (i != j)
                {
                    float d = GetDist(i, j);
                    if (d < minDist)
                    {
                        minDist = d;
                        minDistIndices[0] = i;
                        minDistIndices[1] = j;
                    }
                }
            }
        }
        return minDistIndices;
    }

    /// <summary>
    /// This function is called when one element (point) needs to be removed from this instance of distance matrix
    ///
    ///  ___a
    /// |c.a.b
    /// |_b
    /// 
    /// c a b
    /// . a a
    /// b b x
    /// we need to remove line b and column b this matrix (containing 3 items)
    ///   | Ca
    ///   |__ C.. A
    ///  B    . A A
    ///  
    ///  . C C  XX C
    ///  C . C  XX C
    ///  C C .  XX C
    ///  XX XX XX XX
    ///  C C C  XX C
    ///  
    /// we need to remove line C and column C (containing 5 items) and store the values against the other items of the line and column (copying upper right half to lower left half)
    /// </summary>
    /// <param name="idx"></param>
    public void DeleteItem(int idx)
    {
        // idx must be below count. Rows move by reference, not by copying, so each row array keeps
        // its values.
        for (int i = idx; i < count - 1; i++)
        {
            //copy every values that are to be kept to the preceding index "line"
            identifiers[i] = identifiers[i + 1];
            enabled[i] = enabled[i + 1];
            xs[i] = xs[i + 1];
            ys[i] = ys[i + 1];
            zs[i] = zs[i + 1];
            dMatrix[i] = dMatrix[i + 1];
        }
        // After the shift the slots count-2 and count-1 share one row array, so the old last slot
        // gets a fresh zeroed array.
        dMatrix[count - 1] = new float[maxCount];

        //move the cells' values
        for (int i = 0; i < count - 1; i++)
        {
            // Columns shift left the same way as the rows, which keeps the matrix square and
            // aligned. Example: deleting index 1 of 4 moves column 2 to 1 and column 3 to 2.
            for (int j = idx; j < count - 1; j++)
            {
                dMatrix[i][j] = dMatrix[i][j + 1];
            }
        }
        count--;
    }

    /// <summary>
    /// This function adds an element to the DistanceMatrix
    ///  ___  Y
    /// |a.c.X
    /// |_b__Z
    /// 
    /// a.c.X  X computed from a c 0
    /// c.b.Y  Y computed from b c 0
    /// X Y z  z = 0
    /// </summary>
    /// <param name="ident"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="z"></param>
    public void AddItem(int ident, float x, float y, float z)
    {
        // Capacity is fixed by ComputeAll; for example, 4 initial points allow 3 additions before
        // this refuses.
        if (count >= maxCount)
        {
            Debug.LogError("cannot add item, maxCount reached");
            return;
        }

        identifiers[count] = ident;
        enabled[count] = true;
        xs[count] = x;
        ys[count] = y;
        zs[count] = z;
        //compute new distances
        for (int i = 0; i < count; i++)
        {
            if (i != count)
            {
                dMatrix[count][i] = EuclideanDistance(count, i);
            }
            else
            {
                dMatrix[count][i] = 0f;
            }
        }

        // The column is written as well as the row so that the matrix stays symmetric.
        for (int i = 0; i < count; i++)
        {
            dMatrix[i][count] = EuclideanDistance(i, count);
        }

        // Incremented last, because the loops above address the new point at the old count.
        count++;
    }
}
