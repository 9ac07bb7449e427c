/*
 * Records the path swept between a top and a bottom transform during a stroke, rebuilds a ribbon
 * mesh from it every frame, and fades and destroys that mesh object when the stroke ends. An async
 * loop, started in afterInit and restarted on enable, caches the pointer positions while idle.
 * Once StartSlash sets AutoRecoder, the loop samples points, smooths them, tapers the oldest end
 * and writes quads and UVs into the mesh. Trail GameObjects are created lazily on the first
 * rebuild, using the main material or one-shot materials from SetInfo, and
 * ReleaseCurrentEffectObject hands them to a fade-out task so the next stroke gets new ones.
 * StartSlash, EndSlash and color changes reach the listed sub-spawners before this one acts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using JetBrains.Annotations;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;
using CharacterSystem;
using Unity.Mathematics;
using UnityEngine.Events;

public class SlashSpawner : FigureCommandResponseHandler, IWeaponEffect, ICharacterEffectOperator
    {
        /// <summary>
        /// The two ends of the swept edge; when CenterPointer is not set, their positions become
        /// the ribbon's top and bottom samples directly.
        /// </summary>
        public Transform TopPointer;
        public Transform BottomPointer;
        /// <summary>
        /// Measured once in afterInit; in center mode every derived edge uses this fixed length,
        /// not the live spacing of the pointers.
        /// </summary>
        private float topAndBottomDistance;

        /// <summary>
        /// When assigned, switches to center mode: samples come from the pointers' midpoint and the
        /// edge is rebuilt from it, and smooth() aims bottom samples toward this transform's
        /// position.
        /// </summary>
        [Header("キャラのHip(骨)")] [CanBeNull] public Transform CenterPointer;

        /// <summary>
        /// Cached by the idle loop at the end of each frame so StartSlash can seed a stroke with
        /// the last known pointer positions.
        /// </summary>
        private Vector3 lastTopPoint_;
        private Vector3 lastBottomPoint_;
        private Vector3 lastCenterPoints_;
        /// <summary>
        /// Oldest sample first: points are appended and checkIsOutofRange drops index 0, keeping
        /// both lists the same length.
        /// </summary>
        private List<Vector3> topPoints_ = new List<Vector3>(); // Point list for mesh generation
        private List<Vector3> bottomPoints_ = new List<Vector3>();

        private List<Vector3> centerPoints = new List<Vector3>();
        
        public Material SlashMaterial; // Render material for this mesh
        protected Color DefaultSlashColor;
        /// <summary>
        /// Tint written into the copied material when makeSlash creates a trail object; the
        /// single-object path of preUpdateSlash resets it to DefaultSlashColor right after, so a
        /// set color applies to the next created object.
        /// </summary>
        private Color slashColor_ = new Color();
        private MeshFilter slashMeshFilter_;

        /// <summary>
        /// One-shot overrides: preUpdateSlash consumes them when it creates the next trail objects,
        /// then replaces this list and resets UseSubMeshForTempSlashMaterial.
        /// </summary>
        public List<Material> TempSlashMaterial = new List<Material>();
        /// <summary>
        /// Fade time per TempSlashMaterial entry by index; a material with no matching entry fades
        /// over 1 second.
        /// </summary>
        public List<float> TempSlashFadeOutTime = new List<float>();
        public bool UseSubMeshForTempSlashMaterial = false;

        /// <summary>
        /// One entry and one filter per temporary material in sub-mesh mode, index-aligned; both
        /// are emptied on release or Clear.
        /// </summary>
        private List<SlashEffectInfo> subSlashEffect_ = new List<SlashEffectInfo>();
        private List<MeshFilter> subSlashMeshFilter_ = new List<MeshFilter>();
 
        /// <summary>
        /// Current main trail object; null lets preUpdateSlash create a new one on the next
        /// rebuild.
        /// </summary>
        private SlashEffectInfo slashEffect_ = null;
        /// <summary>
        /// Read when the main trail object is created and then set to -1, so later objects take the
        /// time passed to ReleaseCurrentEffectObject.
        /// </summary>
        public float SlashFadeOutTime = 1;

        /// <summary>
        /// Tapers the oldest end of the ribbon; makeSlashPathSharp widens each point by
        /// SharpStepChangeSize per index, starting from zero width at index 0.
        /// </summary>
        public bool UseSharpStart = true;
        public float SharpStepChangeSize = 0.1f;
        
        /// <summary>
        /// Converts vertices into this component's local space instead of writing world positions.
        /// </summary>
        public bool UseLocalPosition = false;
        /// <summary>
        /// True while a stroke records; without it the loop only caches pointer positions.
        /// </summary>
        public bool AutoRecoder = false;
        public bool PauseRecoder = false;
        /// <summary>
        /// Set by addPoint; since UpdateSlash calls addPoint again, it stays set, so once a stroke
        /// has a point the mesh is rebuilt on every frame the recorder runs.
        /// </summary>
        private bool updateMeshFlag_ = false;
        
        /// <summary>
        /// Number of interpolated samples smooth() inserts between two far-apart points; values
        /// below 1 are raised to 1 there.
        /// </summary>
        [Range(1,10), Header("Slashの滑らか程度")] public int SmoothLevel = 5;
        
        /// <summary>
        /// Minimum movement of the newest top point, compared squared in CheckIsNeedAddPoint,
        /// before another sample is kept.
        /// </summary>
        [Header("点と点の最短間隔")] public float MiniAddPointDistance = 0.1f;
        
        /// <summary>
        /// Maximum stored sample count per edge; every StartSlash call overwrites it.
        /// </summary>
        [Header("Slashの長さ制限0は制限なし"), Min(0)]
        public int MaxRange = 15;
        /// <summary>
        /// When above zero, replaces whatever limit StartSlash receives.
        /// </summary>
        [Header("強制でSlashの長さ制限する ( 0は制限なし )"), Min(0)]
        public int ForceMaxRange = 0;
        
        /// <summary>
        /// Spawners driven by this one; afterInit empties each one's own list, so forwarding goes
        /// one level deep and cannot loop back.
        /// </summary>
        [SerializeField]
        [Header("一緒に制御したいSlash効果")]
        public List<SlashSpawner> SubSlashSpawener = new List<SlashSpawner>();

        private bool isInited_ = false;
        
        /// <summary>
        /// Created by startUpdate and cancelled by stopUpdate; a running loop keeps the source it
        /// started with, so only cancelling, not replacing this field, stops it.
        /// </summary>
        protected CancellationTokenSource Cts = null;

        #region For CharacterSystem
        
        /// <summary>
        /// Both pointers and the material are required; on failure the component disables itself
        /// before throwing, so no loop starts. isInited_ is set only after the first startUpdate,
        /// so OnEnable and OnDisable leave the loop alone until then.
        /// </summary>
        protected override void afterInit()
        {
            if (TopPointer == null || BottomPointer == null)
            {
                this.enabled = false;
                throw new Exception("TopPointer or BottomPointer is NULL!");
            }
            
            // Taken at this moment only; later changes in pointer spacing do not change
            // center-mode edges.
            topAndBottomDistance = (Vector3.Distance(TopPointer.position, BottomPointer.position));
            
            if (SlashMaterial == null)
            {
                this.enabled = false;
                throw new Exception("Slash Material is NULL ! USE Quabetro/Effects/Weapon/Slash to fix this problem");
            }
            
            DefaultSlashColor = SlashMaterial.GetColor("_Tint");

            cleanSubSlashSubData();
            
            startUpdate();
            
            isInited_ = true;

            figure_.Avatar.CharacterOperator.RegisterWeaponEffect(this);
        }
        
        /// <summary>
        /// The loop keeps the source it was started with, idles while that is null and exits once
        /// its token is cancelled. It also ends when the object is destroyed.
        /// </summary>
        async UniTaskVoid doLateUpdate()
        {
            var cts = Cts;
            while (true)
            {
                if (cts == null)
                {
                    await UniTask.WaitForEndOfFrame(this.GetCancellationTokenOnDestroy());
                    continue;
                }
                
                if (cts.IsCancellationRequested)
                {
                    break;
                }
                
                // A new sample is appended only after enough movement, while the rebuild replaces
                // the newest sample with the live position every frame.
                if(AutoRecoder)
                {
                    CheckIsNeedAddPoint();
                    if (updateMeshFlag_)
                    {
                        UpdateSlash();
                    }
                }
                else
                {
                    // In center mode only the midpoint is cached, because the edge is re-derived
                    // from it when the stroke starts.
                    if (CenterPointer)
                    {
                        lastCenterPoints_ = (TopPointer.position + BottomPointer.position) * 0.5f;
                    }
                    else
                    {
                        lastTopPoint_ = TopPointer.position;
                        lastBottomPoint_ = BottomPointer.position;
                    }
                }

                // Sampling at the end of the frame reads the pointers after this frame's updates
                // have moved them.
                await UniTask.WaitForEndOfFrame(this.GetCancellationTokenOnDestroy());
            }
        }

        // Color (string) format : 43,43,35,160
        public void SetSlashColor(string newColor, float intensity = 0f)
        {
            // An empty string restores the material's original tint instead of parsing.
            if (newColor.Length < 1)
            {
                SetSlashColor(DefaultSlashColor);
                
                return;
            }
            
            // The text is expected as four comma-separated 0–255 values, each divided by 255.
            // "255,128,0,255" gives (1, 0.502, 0, 1). Parts that do not parse become 0; missing
            // parts stay 0, and a missing alpha stays 1.
            Color valColor = new Color(0, 0, 0, 1);
            List<float> valSlit = new List<float>();

            // A single number without commas sets red only, e.g. "128" gives (0.502, 0, 0, 1).
            if (newColor.Contains(','))
            {
                valSlit = newColor.Split(',').Select((i) =>
                {
                    float x = 0;
                    float.TryParse(i, out x);
                    return x;
                }).ToList();
            } else
            {
                float a = 0;
                float.TryParse(newColor, out a);
                valSlit.Add(a);
            }
           
            for (int i = 0; i < 4 && i < valSlit.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        valColor.r = valSlit[i] / 255;
                        break;
                    case 1:
                        valColor.g = valSlit[i] / 255;
                        break;
                    case 2:
                        valColor.b = valSlit[i] / 255;
                        break;
                    case 3:
                        valColor.a = valSlit[i] / 255;
                        break;
                }
            }
            
            // Every channel, alpha included, is scaled by 2^intensity: intensity 1 turns (1, 0.5,
            // 0, 1) into (2, 1, 0, 2), giving HDR values above 1.
            Color hdrColor = valColor * Mathf.Pow(2, intensity);
            
            SetSlashColor(hdrColor);
        }

        /// <summary>
        /// Does nothing while UseSubMeshForTempSlashMaterial is set. Otherwise the color goes to
        /// sub-spawners and is stored for makeSlash, which applies it only when the next trail
        /// object is created; an object already drawn keeps its tint.
        /// </summary>
        public void SetSlashColor(Color hdrColor)
        {
            if (UseSubMeshForTempSlashMaterial == false)
            {
                setSubSlashColor(hdrColor);
                
                slashColor_ = hdrColor;
            }
        }

        // 中心が移動できるようにするため
        public void BindCenter(Transform newCenter)
        {
            // Setting or clearing it switches between center mode and direct mode for every later
            // sample.
            CenterPointer = newCenter;
        }
        #endregion

        #region Control Point
        /// <param name="maxRange">Slash長さは最大limit</param>
        /// <param name="forceClear">今までの処理を全部Reset</param>
        public void StartSlash(int maxRange = 0, bool forceClear = false)
        {
            // redirect
            subSlashStart(maxRange , forceClear);

            // maxRange 0, the default, removes the limit unless ForceMaxRange is set;
            // StartSlash(20) with ForceMaxRange 8 keeps at most 8 samples.
            if (MaxRange != maxRange)
            {
                MaxRange = maxRange;
            }

            if (ForceMaxRange > 0)
            {
                MaxRange = ForceMaxRange;
            }
            
            // Restarting mid-stroke hands the current trail to the fade task first; when a trail
            // object exists, that task empties the point lists before returning, so the new stroke
            // begins fresh.
            if (AutoRecoder)
            {
                AutoRecoder = false;

                ReleaseCurrentEffectObject();
            }
            
            if (forceClear)
            {
                Clear();
            }
            
            // Seeds the stroke with the position cached at the end of the previous frame, so the
            // first rebuild already has a segment to draw.
            addLastPoint();

            AutoRecoder = true;
        }
        
        /// <param name="releaseEffectTime">Slash消える時間</param>
        public void EndSlash(float releaseEffectTime = 1f)
        {
            // Sub-spawners end first with the same time. The main trail fades over half of
            // releaseEffectTime, e.g. 1 s gives 0.5 s, but only if its stored fade time is -1; an
            // object created while SlashFadeOutTime was set uses that value instead.
            subSlashEnd(releaseEffectTime);
            
            AutoRecoder = false;
            
            centerPoints = new List<Vector3>();
            
            ReleaseCurrentEffectObject(releaseEffectTime / 2f);
        }
        #endregion Control Point
        
        private void cleanSubSlashSubData()
        {
            foreach (var subSlash in SubSlashSpawener)
            {
                subSlash.SubSlashSpawener = new List<SlashSpawner>();
            }
        }

        private void setSubSlashColor(string newColor, float intensity = 0f)
        {
            foreach (var subSlash in SubSlashSpawener)
            {
                subSlash.SetSlashColor(newColor, intensity);
            }
        }

        private void setSubSlashColor(Color hdrColor)
        {
            foreach (var subSlash in SubSlashSpawener)
            {
                subSlash.SetSlashColor(hdrColor);
            }
        }

        private void subSlashStart(int maxRange = 0, bool forceClear = false)
        {
            foreach (var subSlash in SubSlashSpawener)
            {
                subSlash.StartSlash(maxRange, forceClear);
            }
        }

        private void subSlashEnd(float releaseEffectTime = 1f)
        {
            foreach (var subSlash in SubSlashSpawener)
            {
                subSlash.EndSlash(releaseEffectTime);
            }
        }
        
        public void CheckIsNeedAddPoint()
        {
           // An empty stroke always takes a sample; otherwise, with MiniAddPointDistance 0.1, the
           // top must be at least 0.1 (squared 0.01) from the newest top point. Because
           // UpdateSlash moves that point to the live position every frame, this measures movement
           // since the previous frame.
           if (topPoints_.Count == 0)
           {
                addPoint();
           }
           else if ((topPoints_.Last() - TopPointer.position).sqrMagnitude >= MiniAddPointDistance * MiniAddPointDistance)
           {
               addPoint();
           }
        }
        
        private void addLastPoint()
        {
            // In center mode the cached midpoint is pushed, then a top and bottom are derived from
            // it using the live pointer direction.
            if(CenterPointer)
            {
                Vector3 
                    centerPoint = lastCenterPoints_;
                
                centerPoints.Add(centerPoint);
                
                checkUseAblePoints();

                addPointsFromCenterPoint(centerPoint);
                
                checkIsOutofRange();
            }
            else
            {
                topPoints_.Add(lastTopPoint_);
                bottomPoints_.Add(lastBottomPoint_);

                checkIsOutofRange();
            }
        }

        private void addPoint()
        {
            if(CenterPointer)
            {
                // The sample is the midpoint of the two pointers, not CenterPointer's position.
                Vector3 centerPoint = (TopPointer.position + BottomPointer.position) * 0.5f;

                centerPoints.Add(centerPoint);
                
                checkUseAblePoints();
                
                addPointsFromCenterPoint(centerPoint);
                
                checkIsOutofRange();
            }
            else
            {
                topPoints_.Add(TopPointer.position);
                bottomPoints_.Add(BottomPointer.position);
                
                checkIsOutofRange();
            }

            updateMeshFlag_ = true;
        }

        private void addPointsFromCenterPoint(Vector3 centerPoint)
        {
            var (topPosition, bottomPosition) 
                = calculatePointsFromCenter(centerPoint);

            topPoints_.Add(topPosition);
            bottomPoints_.Add(bottomPosition);
        }
        
        /// <summary>
        /// The edge direction comes from the live pointers but its length from
        /// topAndBottomDistance, and it sits off-center: top one full distance up, bottom half a
        /// distance down. With distance 2, center (0,0,0) and pointers along +Y, top is (0,2,0) and
        /// bottom (0,-1,0), a 3-unit edge.
        /// </summary>
        private (Vector3 top, Vector3 bottom) calculatePointsFromCenter(Vector3 centerPoint)
        {
            Vector3 
                posDirect = (TopPointer.position - BottomPointer.position).normalized;
            
            float 
                posDistance = topAndBottomDistance;

            var top = centerPoint + posDirect * posDistance;

            var bot = centerPoint + (-posDirect) * posDistance * 0.5f;

            return (top, bot);
        }
        
        /// <summary>
        /// For each consecutive triple, the middle point is dropped when it is closer to the first
        /// than the third is and within a squared distance of 5. Matches are collected first so
        /// indexes stay valid while scanning; List.Remove then deletes the first equal value.
        /// </summary>
        private void checkUseAblePoints()
        {
            if (centerPoints.Count > 2)
            {
                List<Vector3> removePoint = new List<Vector3>();
                for(int i =0; i< centerPoints.Count-2; i++)
                {
                    float firstDist = (centerPoints[i]-centerPoints[i+1]).sqrMagnitude;
                    float secondDist = (centerPoints[i]-centerPoints[i+2]).sqrMagnitude;
                    if (firstDist < secondDist && firstDist < 5)
                    {
                        removePoint.Add(centerPoints[i+1]);
                    }
                }
                if (removePoint.Count > 0)
                {
                    foreach (var r in removePoint)
                    {
                        centerPoints.Remove(r);
                    }
                }
            }
        }

        /// <summary>
        /// Trims at most one oldest sample per call, after each single append; MaxRange 15 keeps at
        /// most 15 samples on each edge.
        /// </summary>
        private void checkIsOutofRange()
        {
            if (MaxRange <= 0)
            {
                return;
            }

            if (topPoints_.Count > MaxRange)
            {
                topPoints_.RemoveAt(0);
                bottomPoints_.RemoveAt(0);
            }
        }

        /**
         *  只有当自动录制时保证调用之前已经调用了 addPoint并且 updateMeshFlag_ = true 
         *  第二种调用则不能保证, 由Update (每帧调用) 触发
         */
        private void preUpdateSlash()
        {
            // Runs only when no trail object exists, so the temporary material settings are
            // consumed once per created set of objects.
            if (slashEffect_ == null && subSlashEffect_.Count == 0)
            {
                // Null entries are dropped first so each created sub object gets a real material.
                TempSlashMaterial.RemoveAll((i) => i == null);
                
                if (UseSubMeshForTempSlashMaterial)
                {
                    subSlashEffect_ = new List<SlashEffectInfo>();
                    subSlashMeshFilter_ = new List<MeshFilter>();

                    for (int i = 0; i < TempSlashMaterial.Count; i++)
                    {
                        subSlashEffect_.Add(new SlashEffectInfo());
                        subSlashMeshFilter_.Add(null);

                        GameObject slashObject;
                        MeshFilter meshFilter;
                        
                        makeSlash("SubSlash", out slashObject, out meshFilter, TempSlashMaterial[i]);
                        
                        subSlashEffect_[i].SlashObject = slashObject;
                        subSlashEffect_[i].FadeOutTime = i < TempSlashFadeOutTime.Count ? TempSlashFadeOutTime[i] : 1f;
                        
                        subSlashMeshFilter_[i] = meshFilter;
                    }
                }
                else
                {
                    GameObject slashObject;
                    MeshFilter meshFilter;
                    // Exactly one temporary material replaces SlashMaterial for the single object;
                    // with none or several, the main material is used.
                    makeSlash("Slash", out slashObject, out meshFilter, TempSlashMaterial.Count == 1 && !UseSubMeshForTempSlashMaterial ? TempSlashMaterial.First() : SlashMaterial);
                    
                    slashEffect_ = new SlashEffectInfo()
                    {
                        SlashObject = slashObject, 
                        FadeOutTime = SlashFadeOutTime >= 0 ? SlashFadeOutTime : -1
                    };
                    SlashFadeOutTime = -1;
                    
                    slashMeshFilter_ = meshFilter;

                    slashColor_ = DefaultSlashColor;
                }

                TempSlashMaterial = new List<Material>();
                UseSubMeshForTempSlashMaterial = false;
            }
        }

        /// <summary>
        /// The new GameObject sits at the scene root with an identity transform, so world-space
        /// vertices render where they were sampled. The material is copied so tint and fade values
        /// touch only this trail; destroySlashObject destroys the copy with the object.
        /// </summary>
        private void makeSlash(string meshName, out GameObject target, out MeshFilter meshFilter, Material material)
        {
            target = new GameObject(meshName);
            target.AddComponent(typeof(MeshFilter));
            target.AddComponent(typeof(MeshRenderer));
                    
            var newMaterial = new Material(material);
            newMaterial.SetColor("_Tint", slashColor_);
                    
            if (target.TryGetComponent(out MeshRenderer renderer))
                renderer.materials = new Material[] { newMaterial };

            target.TryGetComponent( out meshFilter);
        }

        /// <summary>
        /// Requires at least one sample, because the first step removes the newest one; the
        /// recording loop calls CheckIsNeedAddPoint first. Removing and re-adding the newest sample
        /// makes the tip follow the pointers every frame while earlier samples stay fixed.
        /// </summary>
        public void UpdateSlash()
        {
            updateMeshFlag_ = false;

            topPoints_.RemoveAt(topPoints_.Count()-1);
            bottomPoints_.RemoveAt(bottomPoints_.Count()-1);
            
            addPoint();
            preUpdateSlash();
 
            Mesh neu_mesh = new Mesh();

            // Smoothing returns new lists, and sharpening edits those in place, so the stored
            // samples are never tapered.
            var retPoints = remakePathSmooth(topPoints_, bottomPoints_);
            
            makeSlashPathSharp(retPoints[0], retPoints[1]);
            
            var verticesTop = retPoints[0];
            var verticesBot = retPoints[1];

            // Segments are points minus one, and a mesh is built only with two or more segments
            // (three points); otherwise an empty mesh is assigned and nothing is drawn.
            int iNbVertices  = (verticesTop.Count() - 1);

            if (iNbVertices > 1)
            {
                // Each segment gets its own four vertices, so neighbouring quads share none; 3
                // points give 2 segments, 8 vertices and 12 indexes.
                int iNbVertex       = 4 * iNbVertices;
                int iNbIndexes      = 6 * iNbVertices;

                Vector3[] upVerts = new Vector3[iNbVertex];
                int[]   newTriangles = new int[iNbIndexes];

                int vertex = 0;
                int index  = 0;
                for (int i = 0; i < iNbVertices; ++i)
                {
                    if (UseLocalPosition)
                    {
                        upVerts[vertex]  = transform.InverseTransformPoint(verticesTop[i]);    
                        upVerts[vertex+1] = transform.InverseTransformPoint(verticesBot[i]);
                        upVerts[vertex+2] = transform.InverseTransformPoint(verticesTop[i+1]);
                        upVerts[vertex+3] = transform.InverseTransformPoint(verticesBot[i+1]);
                    }
                    else
                    {
                        upVerts[vertex] = verticesTop[i];
                        upVerts[vertex + 1] = verticesBot[i];
                        
                        upVerts[vertex + 2] = verticesTop[i + 1];
                        upVerts[vertex + 3] = verticesBot[i + 1];
                    }

                    // Triangles (v, v+1, v+2) and (v+2, v+1, v+3) over top_i, bot_i, top_i+1,
                    // bot_i+1; the first segment gives 0,1,2 and 2,1,3.
                    newTriangles[index]   = vertex;
                    newTriangles[index+1] = newTriangles[index+4] = vertex+1;
                    newTriangles[index+2] = newTriangles[index+3] = vertex+2;
                    newTriangles[index+5] = vertex+3;

                    vertex += 4;
                    index  += 6;
                }

                neu_mesh.vertices  = upVerts;
                neu_mesh.triangles = newTriangles;

                neu_mesh.uv = generateUvs(neu_mesh);
                neu_mesh.RecalculateNormals();
            }

            // The same Mesh instance goes to the main filter and to every sub filter.
            updateMeshFilter(slashMeshFilter_, neu_mesh);

            if (subSlashMeshFilter_.Count > 0)
            {
                foreach (var subSlashMesh in subSlashMeshFilter_)
                {
                    updateMeshFilter(subSlashMesh, neu_mesh);
                }
            }
        }

        /// <summary>
        /// Destroys the previous mesh before assigning, so rebuilding every frame does not pile up
        /// meshes; a null or destroyed filter is skipped.
        /// </summary>
        private void updateMeshFilter(MeshFilter meshFilter, Mesh mesh)
        {
            if (meshFilter == null)
                return;
            
            Destroy(meshFilter.mesh);
            
            meshFilter.mesh = mesh;
        }

        /// <summary>
        /// v alternates 1,0 from the first vertex and u rises every second vertex pair, with the
        /// last pairs forced to 1; the array is then reversed. With 8 vertices the pre-reverse u
        /// values are 0,0,0.5,0.5,0.5,0.5,1,1, so the oldest edge gets u 1, the newest u 0, top
        /// vertices v 0 and bottom ones v 1.
        /// </summary>
        private Vector2[] generateUvs(Mesh mesh)
        {
             
            /* The code below allows the uv tile of the texture to be worked out correctly.
             * if you do not have this the texture will be stretched and warped as it will
             * set the u tile to be 1 for the entire length of the Slash.
             * The following code allows for the correct tiling amount no matter how long
             * the texture is.
             * Make sure you apply a texture with WRAP mode set to REPEAT!
             */
             
            int newUvLength = mesh.vertices.Length;
            Vector2[] newUvs = new Vector2[newUvLength];
            int[] mt = mesh.triangles; //reference from the mesh triangles
            bool slipp = true;
            int f = 1;
            float Temp = 0;
            for (int i = 0; i < newUvLength; i ++)
            {
                newUvs[i] = new Vector2(Temp, Convert.ToInt32(slipp));
                slipp = !slipp;
                if(slipp == true)
                {
                    f++;
                    if(f % 2 == 0) {
                        Temp = (float)f / (float)newUvLength * 2;
                        if (i >= newUvLength - 2){
                            Temp = 1f;
                        }
                    }
                }
            }
             
            newUvs = newUvs.Reverse().ToArray();
            
            return newUvs;
        }

        /// <summary>
        /// Hands each trail object to its own fade task and forgets it, so the next rebuild creates
        /// new objects while the old ones keep fading. The argument is used only for a main object
        /// whose fade time is -1; sub objects use their stored time.
        /// </summary>
        public void ReleaseCurrentEffectObject(float fadeOutTime = 1)
        {
            if (slashEffect_ != null)
            {
                destroyOldEffectObject(slashEffect_.SlashObject, 
                    slashEffect_.FadeOutTime < 0 ? fadeOutTime : slashEffect_.FadeOutTime).Forget();
            }

            if (subSlashEffect_.Count > 0)
            {
                foreach (var subSlash in subSlashEffect_)
                {
                    destroyOldEffectObject(subSlash.SlashObject, subSlash.FadeOutTime).Forget();
                }
            }

            slashEffect_ = null;
            subSlashEffect_ = new List<SlashEffectInfo>();
            subSlashMeshFilter_ = new List<MeshFilter>();
        }

        /// <summary>
        /// Runs synchronously up to its first await, so the rename and the point reset happen
        /// before the caller continues.
        /// </summary>
        private async UniTaskVoid destroyOldEffectObject(GameObject oldSlash, float fadeOutTime)
        {
            GameObject oldSlashEffect = oldSlash;

            if (oldSlashEffect == null)
            {
                return;
            }

            oldSlashEffect.name = "OldSlash";

            // Without destroy, Clear only resets this spawner's point lists and flags; the object
            // itself is destroyed after the fade.
            Clear(oldSlash);

            if (oldSlashEffect.TryGetComponent(out MeshRenderer meshRender))
            {
                int fadeKey         = Shader.PropertyToID("_TailMaskBlend");  // 用来淡出效果
                int scrollKey      = Shader.PropertyToID("_BOffset");        // 用来移动Slash的尾部
                int alphaFadeKey = Shader.PropertyToID("_AlphaFade"); // 用来淡出效果 第二种
                
                // The fade starts from the first material's current _TailMaskBlend, else
                // _AlphaFade, else 1.
                float mainAlpha = 1f;
                if (meshRender.materials[0].HasFloat(fadeKey))
                {
                    mainAlpha = meshRender.materials[0].GetFloat(fadeKey);
                } 
                else if (meshRender.materials[0].HasFloat(alphaFadeKey))
                {
                    mainAlpha = meshRender.materials[0].GetFloat(alphaFadeKey);
                }

                float currentMainAlpha = mainAlpha;
                float endTime = Time.time + fadeOutTime;
                
                while (currentMainAlpha > 0f)
                {
                    // passTime is the elapsed fraction: with fadeOutTime 1 and start 1, after 0.25
                    // s the alpha is 0.75 and the tail offset 0.5. The offset reaches 1 halfway
                    // through; the alpha reaches 0 at the end, which ends the loop.
                    float passTime = 1f - (endTime - Time.time) / fadeOutTime;
                    currentMainAlpha = Mathf.Max(mainAlpha * (1 - passTime) , 0);
                    
                    Vector2 newBoffset  = new Vector2(Mathf.Min(passTime * 2f, 1f), 0);
                    
                   
                    // Every material slot is updated, but only properties its shader has are
                    // written.
                    for (int i = 0; i < meshRender.materials.Length; i++)
                    {
                        if (UnityExtensions.IsNull(meshRender.materials[i]))
                            continue;
                        if (meshRender.materials[i].HasFloat(fadeKey))
                        {
                            meshRender.materials[i].SetFloat(fadeKey, currentMainAlpha);
                        }

                        if (meshRender.materials[i].HasFloat(alphaFadeKey))
                        {
                            meshRender.materials[i].SetFloat(alphaFadeKey, currentMainAlpha);
                        }

                        if (meshRender.materials[i].HasVector(scrollKey))
                        {
                            meshRender.materials[i].SetVector(scrollKey, newBoffset);
                        }
                    }

                    // SuppressCancellationThrow returns true when this spawner is destroyed
                    // mid-fade; the loop then ends and the object is destroyed at once.
                    if (await UniTask.WaitForEndOfFrame(this.GetCancellationTokenOnDestroy()).SuppressCancellationThrow())
                    {
                        break;
                    }
                }
            }
            
            // The Unity null check skips an object already destroyed during the fade; an object
            // without a MeshRenderer reaches here with no fade.
            if (oldSlashEffect != null)
            {
                destroySlashObject(oldSlashEffect);
            }
        }

        // The trail object's generated mesh and copied materials go with it.
        private void destroySlashObject(GameObject slash)
        {
            if (slash.TryGetComponent(out MeshFilter meshFilter) && meshFilter.sharedMesh != null)
                Destroy(meshFilter.sharedMesh);
            if (slash.TryGetComponent(out MeshRenderer renderer))
            {
                foreach (var material in renderer.sharedMaterials)
                {
                    if (material != null)
                        Destroy(material);
                }
            }
            Destroy(slash);
        }

        /// <summary>
        /// Destroys the current trail objects at once, without fading, and empties the point lists
        /// through Clear(GameObject, true).
        /// </summary>
        public void Clear()
        {
            if (slashEffect_ != null)
            {
                Clear(slashEffect_.SlashObject, true);
            }

            if (subSlashEffect_.Count > 0)
            {
                foreach (var subSlash in subSlashEffect_)
                {
                    Clear(subSlash.SlashObject, true);
                }
            }

            subSlashEffect_ = new List<SlashEffectInfo>();
            subSlashMeshFilter_ = new List<MeshFilter>();
        }
        
        // Slash 初期化, doDestroy移除造型
        public void Clear(GameObject slash, bool doDestroy = false)
        {
            // This MeshFilter is the one on the spawner's own object, if any, not one on slash;
            // trail meshes are destroyed in destroySlashObject.
            MeshFilter meshF = GetComponent<MeshFilter>();
            if (meshF != null && meshF.mesh != null)
                Destroy(meshF.mesh);

            // Emptied lists make the next sample start a new path; updateMeshFlag_ false stops
            // rebuilds until addPoint runs again.
            centerPoints = new List<Vector3>();
            topPoints_.Clear();
            bottomPoints_.Clear();
            
            if (doDestroy)
            {
                if (slash != null)
                {
                    destroySlashObject(slash);
                }
            }

            PauseRecoder = false;
            updateMeshFlag_ = false;
        }

        #region Unity Methods
        
        /// <summary>
        /// Before afterInit has run there is nothing to restart; afterInit starts the first loop
        /// itself.
        /// </summary>
        private void OnEnable()
        {
            if(!isInited_)
                return;
            
            startUpdate();
        }

        /// <summary>
        /// Stops the loop and destroys the current trail at once, so a re-enabled spawner starts
        /// with no trail.
        /// </summary>
        public void OnDisable()
        {
            if(!isInited_)
                return;
            
            stopUpdate();

            Clear();
        }

        public void OnDestroy()
        {
            stopUpdate();
        }

        #endregion

        /// <summary>
        /// Cancelling the previous source makes the older loop exit at its next check before the
        /// new loop takes over.
        /// </summary>
        private void startUpdate()
        {
            if(Cts != null)
            {
                Cts.Cancel();
            }

            Cts = new CancellationTokenSource();
            doLateUpdate().Forget();
        }

        /// <summary>
        /// Nulling the field after cancelling lets the next startUpdate create a new source without
        /// cancelling this one again.
        /// </summary>
        private void stopUpdate()
        {
            if(!isInited_)
                return;

            if(Cts == null)
                return;
            
            Cts.Cancel();
            Cts = null;
        }
        
        /* Smooth Method */
        private List<List<Vector3>> remakePathSmooth(List<Vector3> topArrayToCurve, List<Vector3> bottomArrayToCurve)
        {
            // Builds new top and bottom lists; pairs far enough apart are expanded by smooth(),
            // others are copied, and the last stored sample is always replaced by the live pointer
            // edge. With one stored sample the output is just the live edge.
            List<Vector3> topReturn = new List<Vector3>();
            List<Vector3> bottomReturn = new List<Vector3>();

            int count = topArrayToCurve.Count;
            for (int i = 0; i < count; i++)
            {
                if (i == count - 1)
                {
                    // toMesh
                    if(CenterPointer)
                    {
                        var centerPoint = (TopPointer.position + BottomPointer.position) * 0.5f;
                        var (topPosition, bottomPosition) 
                            = calculatePointsFromCenter(centerPoint);
                        
                        topReturn.Add(topPosition);
                        bottomReturn.Add(bottomPosition);
                       
                    }
                    else
                    {
                        topReturn.Add(TopPointer.position);
                        bottomReturn.Add(BottomPointer.position);
                    }
                    
                    break;
                }

                var distance = (topArrayToCurve[i] - topArrayToCurve[i + 1]).sqrMagnitude;
                
                // The threshold is squared, so top points more than 0.433 apart are smoothed.
                if (distance >= 0.187489f)
                {
                    smooth(topReturn, bottomReturn, topArrayToCurve[i], bottomArrayToCurve[i], topArrayToCurve[i + 1], bottomArrayToCurve[i + 1]);
                }
                else
                {
                    topReturn.Add(topArrayToCurve[i]);
                    bottomReturn.Add(bottomArrayToCurve[i]);
                }
            }
            
            return new List<List<Vector3>>(){topReturn, bottomReturn};
        }
        
        /// <summary>
        /// Narrows each point except the newest toward its own midpoint, starting at index 0, the
        /// oldest. The new width is distance × min(SharpStepChangeSize × i, distance); with a
        /// 1.5-unit edge and step 0.1, index 0 becomes a single point, index 1 is 0.15 wide and
        /// index 2 is 0.3 wide.
        /// </summary>
        private void makeSlashPathSharp(List<Vector3> top, List<Vector3> bot)
        {
            if(!UseSharpStart)  
                return;
            
            int amount = top.Count;

            for (int i = 0; i < amount-1; i++)
            {
                var topPoint = top[i];
                var botPoint = bot[i];
                var distance = Vector3.Distance(topPoint, botPoint);
                var inset = distance * Mathf.Min((SharpStepChangeSize * i), distance) * 0.5f;
                var centerPoint = (topPoint + botPoint) * 0.5f;
                var dir = (topPoint - botPoint).normalized;
                    
                top[i] = centerPoint + dir * inset;
                bot[i] = centerPoint - dir * inset;

                // The loop stops early only when inset exactly equals the edge length.
                if (distance == inset)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// quat1 is the identity because both arguments are the same vector, and quat2 turns the
        /// first edge onto the second. Each sample lerps the bottom from b1 to b2 and rotates the
        /// first edge by the lerped rotation, so the edge keeps its first length while turning.
        /// With SmoothLevel 5 the step is 0.2, giving samples near f = 0, 0.2, 0.4, 0.6 and 0.8;
        /// the end point comes from the next pair or the live edge.
        /// </summary>
        private void smooth(List<Vector3> tlist, List<Vector3> blist, Vector3 t1, Vector3 b1, Vector3 t2, Vector3 b2)
        {
            var vec = (t1 - b1);
            var quat1 = Quaternion.FromToRotation(vec, t1 - b1);
            var quat2 = Quaternion.FromToRotation(vec, t2 - b2);

            if (SmoothLevel < 1)
                SmoothLevel = 1;
            var step = 1f / SmoothLevel;
           
            for (float f = 0; f < 1; f += step)
            {
                var quat = Quaternion.Lerp(quat1, quat2, f);
                var v = Vector3.Lerp(b1, b2, f);
                var tmpv = v + quat * vec;
                tlist.Add(tmpv);

                // In center mode the bottom is placed topAndBottomDistance from the new top,
                // toward CenterPointer's position.
                blist.Add(CenterPointer ? tmpv + (CenterPointer.position - tmpv).normalized * topAndBottomDistance : v);
            }
        }
        
        #region ICharacterEffectOperator
        
        /// <summary>
        /// Anything that is not an Info is ignored. The sub-mesh flag is set before SetSlashColor,
        /// which does nothing while that flag is true. Materials load asynchronously, so
        /// preUpdateSlash uses whatever has arrived when it next creates trail objects.
        /// </summary>
        public void SetInfo(object info)
        {
            if (info is Info)
            {
                var inf = info as Info;
                
                UseSubMeshForTempSlashMaterial = inf.WithSubMesh;
        
                // Replace
                TempSlashFadeOutTime = inf.MaterialList.Select((m) => m.FadeOutSecond).ToList();
                SlashFadeOutTime = inf.MainFadeOutSecond;
        
                SetSlashColor(inf.Color);
                
                setTempSlashMaterial(inf.MaterialList.Select((m)=>m.MaterialName)).Forget();
            }
        }
        
        /// <summary>
        /// Empty names are skipped, and each material is appended in order as its load finishes, so
        /// the list fills over several awaits.
        /// </summary>
        private async UniTask setTempSlashMaterial(IEnumerable<string> slashMaterialName)
        {
            if (TempSlashMaterial == null)
            {
                TempSlashMaterial = new List<Material>();
            }
            
            TempSlashMaterial.Clear();
            
            foreach (var materialName in slashMaterialName)
            {
                if(string.IsNullOrEmpty(materialName))
                    continue;
                
                var mat = await Toybox.Instance.CreateMaterial(materialName);
                
                TempSlashMaterial.Add(mat);
            }
        }
        
        /// <summary>
        /// A trail object with the fade time used on release; for the main object, -1 leaves the
        /// time to the caller of ReleaseCurrentEffectObject.
        /// </summary>
        public class SlashEffectInfo
        {
            public GameObject SlashObject;
            public float            FadeOutTime;
        }

        /// <summary>
        /// Inspector-editable settings that SetInfo applies.
        /// </summary>
        [Serializable]
        public class Info
        {
            [SerializeField, Label("HDR色"), AllowNesting]
            [ColorUsage(true, true)]
            public Color Color;
            
            [SerializeField, Label("メインのSlash消える時間(秒)"), AllowNesting]
            public float MainFadeOutSecond;
            
            [SerializeField, Label("使うマテリアル設定"), AllowNesting]
            public List<MaterialInfo> MaterialList;
            
            [SerializeField, Label("SubMeshで分けて表示するか"), AllowNesting]
            public bool WithSubMesh;
        }

        /// <summary>
        /// One temporary material by name with its fade time, 1 second by default.
        /// </summary>
        [Serializable]
        public class MaterialInfo
        {
            [SerializeField, Label("名前"), AllowNesting]
            public string MaterialName;
            
            [SerializeField, Label("フェイドアウト時間(秒)"), AllowNesting]
            public float FadeOutSecond = 1;
        }
        
        #endregion
    }
